/*
 * Defines the HiTemp140X2-FP-PT device on the dual-RTD base. The first channel is set to
 * -200.0..260.0 and the second to -200.0..350.0.
 */
using VelleNix.Channels;
using VelleNix.Configuration;

namespace VelleNix.Definitions.Series1000
{
    ///<inheritdoc/>
    internal class HiTemp140X2_FP_PT : HiTemp140X2
    {
        ///<inheritdoc/>
        protected override void InitializeName()
        {
            base.InitializeName();
            Name = "HiTemp140X2-FP-PT";
        }
        ///<inheritdoc/>
        protected override void DefineChannels()
        {
            base.DefineChannels();
            MeasurementChannels[0].SetSensorRange(-200.0, 260.0);
            // With subtype bit 7 set, index 1 is the internal channel, so that channel receives
            // the wider range instead of RTD 2.
            MeasurementChannels[1].SetSensorRange(-200.0, 350.0);
        }
    }
}
