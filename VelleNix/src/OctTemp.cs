/*
 * Defines eight- and sixteen-channel temperature models by overriding the quad temperature models'
 * naming hooks, and lays out calibration storage for the eight-channel one. DefineCalibration
 * gives the first measurement channel a type C offset and gain pair and every later channel a type
 * D pair. Each channel's block starts right after the previous one, beginning at the given
 * location, and the sum of all block lengths is recorded. The v2 variant keeps the 2000 naming,
 * then replaces the name and appends " v2" after the base Complete2000Name runs.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using System.Linq;

namespace VelleNix
{
    internal class OctTemp : QuadTemp
    {
        internal OctTemp(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = Constants.OctTemp;
            DefaultID = Constants.OctTempDefaultID;
            Description = Constants.OctTempDescription;
            TotalChannels = 8;
        }

        protected override void DefineCalibration(int calWriteLocation)
        {
            int byteLength = 0;
            var endian = Endianness.BigEndian;

            Channel mainCh = MeasurementChannels[0];
            mainCh.Calibration = new CalibrationInfo(calWriteLocation, this.ConfigParameters);

            // For this first channel the offset sits two bytes past the gain; later channels place
            // it one byte past.
            mainCh.Calibration.AddParameter(new OffsetTypeC(calWriteLocation + 2, endian));
            mainCh.Calibration.AddParameter(new GainTypeC(calWriteLocation, endian));

            // Advancing by each block's own length keeps the channel blocks contiguous, so the
            // next channel starts where this one ends.
            calWriteLocation += mainCh.Calibration.ByteLength;
            byteLength += mainCh.Calibration.ByteLength;

            foreach (Channel ch in MeasurementChannels.Skip(1))
            {
                ch.Calibration = new CalibrationInfo(calWriteLocation, this.ConfigParameters);

                ch.Calibration.AddParameter(new OffsetTypeD(calWriteLocation + 1, endian));
                ch.Calibration.AddParameter(new GainTypeD(calWriteLocation, endian));

                calWriteLocation += ch.Calibration.ByteLength;
                byteLength += ch.Calibration.ByteLength;
            }
            this.CalibrationByteLength = byteLength;
        }

    }

    internal class OctTemp2000: QuadTemp2000
    {
        internal OctTemp2000(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = Constants.OctTemp;
            DefaultID = Constants.OctTempDefaultID;
            TotalChannels = 16;
        }
    }

    internal class OctTemp2000V2 : OctTemp2000
    {
        internal OctTemp2000V2(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            base.InitializeName();
            Name = "OctTemp2000";
        }

        protected override void Complete2000Name()
        {
            base.Complete2000Name();

            Name += " v2";
        }
    }

}
