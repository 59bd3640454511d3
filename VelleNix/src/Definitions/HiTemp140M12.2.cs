/*
 * Variant of HT140 with trigger settings on, a 0.25 reading-rate setting, its own icon, and one
 * M12Type3RTDChannel in place of the inherited channel definitions.
 */
using VelleNix.Channels;
using VelleNix.Configuration;

namespace VelleNix.Definitions
{
    internal class HiTemp140M12 : HT140
    {
        protected override bool HasTriggerSettings => true;

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0.25);
        }

        protected override void InitializeName()
        {
            Name = "HiTemp140-M12";
            Description = "Multiple Sensor Temperature Logger";
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.HiTemp140_M12;
        }

        protected override void DefineChannels()
        {
            var type3RTDChannel1 = new M12Type3RTDChannel();
            // Does not call base.DefineChannels, so the RTD channel is the only one, and its
            // length is added to whatever ReadingByteLength already holds.
            ReadingByteLength += type3RTDChannel1.Length;

            MeasurementChannels.Add(type3RTDChannel1);
        }
    }
}
