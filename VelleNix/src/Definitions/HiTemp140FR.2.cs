/*
 * Variant of HT140 with trigger settings on, a 0.25 reading-rate setting, and the inherited first
 * channel's sensor range set to -200 to 260.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions
{
    internal class HiTemp140FR : HT140
    {
        protected override bool HasTriggerSettings => true;

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0.25);
        }

        protected override void InitializeName()
        {
            Name = "HiTemp140-F";
            Description = "External RTD Temperature Logger";
        }

        protected override void DefineChannels()
        {
            // Must run first so that Channels[0] exists before its range is set.
            base.DefineChannels();

            Channels[0].SetSensorRange(-200, 260);
        }
    }
}
