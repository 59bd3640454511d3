/*
 * Defines the HiTemp140X2-TD-PT device on the dual-RTD base. Channel 0 gets -200.0..260.0 and
 * channel 1 gets -200.0..350.0.
 */
using VelleNix.Channels;
using VelleNix.Configuration;

namespace VelleNix.Definitions.Series1000
{
    ///<inheritdoc/>
    internal class HiTemp140X2_TD_PT : HiTemp140X2
    {
        ///<inheritdoc/>
        protected override void InitializeName()
        {
            base.InitializeName();
            Name = "HiTemp140X2-TD-PT";
        }
        ///<inheritdoc/>
        protected override void DefineChannels()
        {
            base.DefineChannels();
            MeasurementChannels[0].SetSensorRange(-200.0, 260.0);
            // With subtype bit 7 set, index 1 is the internal channel, so that channel receives
            // the -200.0..350.0 range.
            MeasurementChannels[1].SetSensorRange(-200.0, 350.0);
        }
    }
}
