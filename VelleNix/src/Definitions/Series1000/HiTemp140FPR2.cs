/*
 * Defines the F-type Bluetooth logger on HiTemp140R2. It has trigger settings on, a .25
 * reading-rate argument and a single internal RTD temperature channel.
 */
using VelleNix.Channels;
using VelleNix.Configuration;

namespace VelleNix.Definitions.Series1000
{
    internal class HiTemp140FPR2 : HiTemp140R2
    {
        internal HiTemp140FPR2(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Properties
        protected override bool HasTriggerSettings => true;
        #endregion Properties

        #region Method Overrides
        protected override void InitializeName()
        {
            Name = "HiTempF-PBLE";
            Description = "High Pressure/High Temperature Bluetooth Logger, F type";
        }

        protected override void DefineChannels()
        {
            Channel measurementChannel = new RealTempRTDChannel("Internal Temperature");
            // The sensor range is limited to -200 through 260 before the channel is added.
            measurementChannel.SetSensorRange(-200, 260);
            // This is assigned, not added to, so the reading size is this channel's length alone.
            ReadingByteLength = measurementChannel.Length;
            MeasurementChannels.Add(measurementChannel);
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(.25);
        }
        #endregion
    }
}
