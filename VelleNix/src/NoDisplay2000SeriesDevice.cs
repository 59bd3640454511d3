/*
 * Base for 2000-series loggers without a display: it fixes packet and address sizes, formats
 * TotalChannels into the description, and lays out one calibration block per measurement channel,
 * back to back.
 */
#region

using VelleNix.Configuration;
using VelleNix.Properties;

#endregion

namespace VelleNix
{
    internal abstract class NoDisplay2000SeriesDevice : Device_Standard64
    {
        #region Members

        private int _totalChannels;

        #endregion

        internal NoDisplay2000SeriesDevice(ModelInformation info) : base(info)
        {
            AddressByteLength = 3;
            MinPacketSize = 1024;
            WrapByteLength = 1;
        }

        #region Properties

        protected int TotalChannels
        {
            get => _totalChannels;
            set => _totalChannels = value;
        }

        #endregion

        #region Message Values

        public override string Description
        {
            get => string.Format(base.Description, TotalChannels);
            protected set => base.Description = value;
        }

        #endregion

        protected override void InitializeIcon()
        {
            Icon = Resources.quad;
        }

        protected override void DefineCalibration(int address)
        {
            var endianness = Endianness.BigEndian;
            int totalSize = 0;

            foreach (var channel in MeasurementChannels)
            {
                channel.Calibration = new CalibrationInfo(address, ConfigParameters);
                channel.Calibration.AddParameter(new OffsetTypeC(address + 2, endianness));
                channel.Calibration.AddParameter(new GainTypeC(address, endianness));

                // Each block starts at the running address, with gain at its start and offset two
                // bytes in. Moving address on by ByteLength puts the next channel directly after
                // it; for example, from 100 with 4-byte blocks, two channels land at 100 and 104
                // and the total is 8, while no channels leaves 0.
                address += channel.Calibration.ByteLength;
                totalSize += channel.Calibration.ByteLength;
            }

            CalibrationByteLength = totalSize;
        }
    }
}
