/*
 * Defines the HiTemp140X2-FP device. It keeps the base dual-RTD layout and sets the first two
 * channels to -200.0..260.0 after the base builds them.
 */
using VelleNix.Channels;
using VelleNix.Configuration;

namespace VelleNix.Definitions.Series1000
{
    ///<inheritdoc/>
    internal class HiTemp140X2_FP : HiTemp140X2
    {
        ///<inheritdoc/>
        protected override void InitializeName()
        {
            base.InitializeName();
            Name = "HiTemp140X2-FP";
        }
        ///<inheritdoc/>
        protected override void DefineChannels()
        {
            base.DefineChannels();
            // Index 1 is RTD 2 only when subtype bit 7 is clear; otherwise it is the internal
            // channel.
            MeasurementChannels[0].SetSensorRange(-200.0, 260.0);
            MeasurementChannels[1].SetSensorRange(-200.0, 260.0);
        }
    }
}
