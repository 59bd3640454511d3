/*
 * Defines the M12 variant of the HT140 logger. It has trigger settings on, its own name and icon,
 * and an M12 RTD channel in place of the base channels.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions
{
    internal class HiTemp140M12 : HT140
    {
        internal HiTemp140M12(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Properties
        protected override bool HasTriggerSettings => true;
        #endregion Properties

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
            // The base DefineChannels is not called, so this RTD channel is the only one added
            // here. The += adds its length to whatever ReadingByteLength held before.
            Channel measurementChannel = new M12Type3RTDChannel();
            ReadingByteLength += measurementChannel.Length;
            MeasurementChannels.Add(measurementChannel);
        }

        #endregion
    }
}
