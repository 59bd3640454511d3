/*
 * Describes a single-channel M12 RTD logger directly on the second-revision base, so trigger
 * settings follow the minor-revision rule. It sets a 0.25 reading-rate setting and its own icon,
 * and limits labels to 12 uppercase letters, digits or hyphens.
 */
using VelleNix.Channels;
using VelleNix.Configuration.Attributes;
using VelleNix.Definitions.Series1000.Carts;

namespace VelleNix.Definitions.Series1000
{
    [PowerModeConstraint(255, 0x4)]
    [LabelingConstraints(false, @"^([0-9A-Z\-]){12}$", null, 12)]
    [MemorySizeConstraints(158, 1664, null, null, null)]
    [BootloaderConstraints("VelleNix.Definitions.Series1000.BootloaderPR1000", 312, 2008)]
    internal class HiTemp140M12R2 : Device1000SeriesR2
    {
        #region Initialization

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
            // The channel's length is added to whatever ReadingByteLength already holds, rather
            // than replacing it.
            ReadingByteLength += type3RTDChannel1.Length;
            MeasurementChannels.Add(type3RTDChannel1);
        }

        #endregion
    }
}
