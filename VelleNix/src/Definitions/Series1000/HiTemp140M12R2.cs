/*
 * Defines the R2 M12 logger with one M12 RTD channel and its own name and icon. Trigger settings
 * follow the R2 base rule of a minor revision above 0.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions.Series1000
{
    internal class HiTemp140M12R2 : Device1000SeriesR2
    {
        internal HiTemp140M12R2(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Method Overrides
        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(.25);
        }

        protected override void InitializeName()
        {
            Name = "HiTemp140-M12";
            Description = "High Pressure/High Temperature Bluetooth Logger, M12 type";
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.HiTemp140_M12;
        }

        protected override void DefineChannels()
        {
            Channel measurementChannel = new M12Type3RTDChannel();
            // The += adds the channel's length to the value ReadingByteLength held before, rather
            // than replacing it.
            ReadingByteLength += measurementChannel.Length;
            MeasurementChannels.Add(measurementChannel);
        }

        #endregion
    }
}
