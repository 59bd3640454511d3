/*
 * Revision-2 HiTemp140X2-FP-PT. Channel 0 is limited to -200.0..260.0 and channel 1 to
 * -200.0..350.0.
 */
using VelleNix.Channels;
using VelleNix.Configuration;

namespace VelleNix.Definitions.Series1000
{
    internal class HiTemp140X2_FP_PTR2 : HiTemp140X2R2
    {
        protected override void InitializeName()
        {
            base.InitializeName();
            Name = "HiTemp140X2-FP-PT";
        }

        protected override void DefineChannels()
        {
            // The base must run first so that both indexed channels exist before their ranges are
            // changed.
            base.DefineChannels();
            MeasurementChannels[0].SetSensorRange(-200.0, 260.0);
            MeasurementChannels[1].SetSensorRange(-200.0, 350.0);
        }
    }
}
