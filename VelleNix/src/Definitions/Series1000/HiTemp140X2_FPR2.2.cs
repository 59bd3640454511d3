/*
 * Revision-2 HiTemp140X2-FP. It adds the name to the base description and sets the first two
 * channels to -200.0..260.0.
 */
using VelleNix.Channels;
using VelleNix.Configuration;

namespace VelleNix.Definitions.Series1000
{
    internal class HiTemp140X2_FPR2 : HiTemp140X2R2
    {
        protected override void InitializeName()
        {
            base.InitializeName();
            Name = "HiTemp140X2-FP";
        }

        protected override void DefineChannels()
        {
            // The base must run first so that both indexed channels exist before their ranges are
            // changed.
            base.DefineChannels();
            MeasurementChannels[0].SetSensorRange(-200.0, 260.0);
            MeasurementChannels[1].SetSensorRange(-200.0, 260.0);
        }
    }
}
