/*
 * Revision-2 HiTemp140X2-TD-PT. Channel 0 is limited to -200.0..260.0 and channel 1 to
 * -200.0..350.0.
 */
using VelleNix.Channels;
using VelleNix.Configuration;

namespace VelleNix.Definitions.Series1000
{
    internal class HiTemp140X2_TD_PTR2 : HiTemp140X2R2
    {
        protected override void InitializeName()
        {
            base.InitializeName();
            Name = "HiTemp140X2-TD-PT";
        }

        protected override void DefineChannels()
        {
            // The base must run first so that both indexed channels exist.
            base.DefineChannels();
            MeasurementChannels[0].SetSensorRange(-200.0, 260.0);
            MeasurementChannels[1].SetSensorRange(-200.0, 350.0);
        }
    }
}
