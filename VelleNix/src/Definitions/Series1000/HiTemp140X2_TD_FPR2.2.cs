/*
 * Revision-2 HiTemp140X2-TD-FP. It sets the name and gives the first two channels the range
 * -200.0..260.0.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions.Series1000
{
    internal class HiTemp140X2_TD_FPR2 : HiTemp140X2R2
    {
        protected override void InitializeName()
        {
            base.InitializeName();
            Name = "HiTemp140X2-TD-FP";
        }

        protected override void DefineChannels()
        {
            // The base must run first so that both indexed channels exist.
            base.DefineChannels();
            MeasurementChannels[0].SetSensorRange(-200.0, 260.0);
            MeasurementChannels[1].SetSensorRange(-200.0, 260.0);
        }
    }
}
