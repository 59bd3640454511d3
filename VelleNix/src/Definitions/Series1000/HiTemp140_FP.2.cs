/*
 * Defines the single-RTD HiTemp140FP device on the HT140 base, with trigger settings enabled. It
 * has one RTD channel limited to -200.0..260.0, and its reading rates are loaded from a 0.25
 * argument.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Definitions.Series1000;
using VelleNix.Properties;
using VelleNix.Definitions.Series1000.Commands;
using VelleNix.Default;

namespace VelleNix.Definitions.Series1000
{
    ///<inheritdoc/>
    internal class HiTemp140_FP : HT140
    {
        ///<inheritdoc/>
        protected override bool HasTriggerSettings => true;
        ///<inheritdoc/>
        protected override void InitializeName()
        {
            Name = "HiTemp140FP";
            Description = "Accurate temperature sensor";
        }
        ///<inheritdoc/>
        protected override void DefineChannels()
        {
            Channel rt1 = new RealTempRTDChannel("Process1");
            rt1.SetSensorRange(-200.0, 260.0);
            // With only one channel, the reading length is simply that channel's length.
            ReadingByteLength = rt1.Length;
            MeasurementChannels.Add(rt1);
        }
        ///<inheritdoc/>
        protected override void IntializeSupportedReadingRates()
        {
            // Does not call the base implementation, so the supported rates come from this call
            // alone.
            LoadReadingRates(0.25);
        }
    }
}
