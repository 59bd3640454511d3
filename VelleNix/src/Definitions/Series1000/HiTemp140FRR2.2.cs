/*
 * Variant of HiTemp140R2 with a 0.25 reading-rate setting and the inherited first channel's sensor
 * range set to -200 to 260; trigger settings still follow the inherited rule.
 */
using VelleNix.Configuration;
using VelleNix.Configuration.Attributes;

namespace VelleNix.Definitions.Series1000
{
    [LabelingConstraints(false, @"^([0-9A-Z\-]){12}$", null, 12)]
    [MemorySizeConstraints(158, 1664, null, null, null)]
    [BootloaderConstraints("VelleNix.Definitions.Series1000.BootloaderPR1000", 310, 468)]
    internal class HiTemp140FRR2 : HiTemp140R2
    {
        #region Initialization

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

        #endregion
    }
}
