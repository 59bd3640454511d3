/*
 * Defines the HiTemp140X2-TD-FP device on the dual-RTD base. It sets the name and gives the first
 * two channels the range -200.0..260.0.
 */
using VelleNix.Channels;
using VelleNix.Configuration;

namespace VelleNix.Definitions.Series1000
{
    ///<inheritdoc/>
    internal class HiTemp140X2_TD_FP : HiTemp140X2
    {
        ///<inheritdoc/>
        protected override void InitializeName()
        {
            base.InitializeName();
            Name = "HiTemp140X2-TD-FP";
        }
        ///<inheritdoc/>
        protected override void DefineChannels()
        {
            base.DefineChannels();
            MeasurementChannels[0].SetSensorRange(-200.0, 260.0);
            // Index 1 is RTD 2 only when subtype bit 7 is clear; otherwise it is the internal
            // channel.
            MeasurementChannels[1].SetSensorRange(-200.0, 260.0);
        }
    }
}
