/*
 * Temp101 variant with wraparound enabled and a 1024 minimum packet size. It uses two-point
 * calibration instead of offset-only. Each channel's calibration block holds a gain at its start
 * and an offset two bytes later. The default calibration is -0.1 and 1.0, and the name is changed
 * while the Temp101 description and default ID are kept.
 */
#region NameSpaces

using VelleNix.Properties;
using VelleNix.Channels;
using VelleNix.Configuration;

#endregion

namespace VelleNix
{
	internal class Temp110 : Temp101
    {
        #region Constructors

        internal Temp110(ModelInformation mi)
            : base(mi)
        {
            // This runs after the Temp101 constructor, so these values overwrite anything the base
            // set.
            Features.HasWraparound = true;

            MinPacketSize = 1024;
        }

        #endregion Constructors
        #region Protected Methods

        protected override void InitializeName()
        {
            // The base sets Name, Description and DefaultID; only Name is replaced afterwards.
            base.InitializeName();

            Name = "Temp110";
        }

        #region Override Initialize

        protected override void InitializeIcon()
        {
            Icon = Resources._110;
        }

        protected override void DefineChannels()
        {
            // This matches Temp101's channel but uses CalCalcTwoPoint, which goes with the gain
            // and offset parameters defined below.
            Channel ch = new DallasTemperatureChannel((int)ModelInformation.Subtype & 0x7, Endianness.BigEndian,
                new CalCalcTwoPoint(), "Temperature");
            ch.SetSensorRange(-40.0, 80.0);
            ReadingByteLength = ch.Length;
            MeasurementChannels.Add(ch);
        }

        protected override void DefineCalibration(int start)
        {
            foreach (Channel ch in MeasurementChannels)
            {
                ch.Calibration = new CalibrationInfo(start, ConfigParameters);
                // Within each block, gain sits at start and offset at start + 2.
                ch.Calibration.AddParameter(new OffsetTypeC(start + 2, Endianness.BigEndian));
                ch.Calibration.AddParameter(new GainTypeC(start, Endianness.BigEndian));
                // The next channel's block starts after this one's bytes; with the single channel
                // defined here, this runs once.
                start += ch.Calibration.ByteLength;
            }
        }

        protected override void InitializeDefaultCalibration()
        {
            CalibrationInfo rangeOne = MeasurementChannels[0].Calibration;
            rangeOne[0] = -0.1;
            rangeOne[1] = 1.0;
        }

        #endregion Override Initialize

        #endregion Protected Methods
    }
}
