/*
 * Describes an RTD logger on the HiTemp140R2 base with trigger settings always on, a 0.25
 * reading-rate setting and a single RealTempRTDChannel limited to -200 to 260. Labels must be 12
 * uppercase letters, digits or hyphens, and the bootloader constraint names BootloaderPR1000 by
 * its full type name as a string.
 */
using VelleNix.Calibration;
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Configuration.Attributes;
using VelleNix.Definitions.Series1000.Carts;
using VelleNix.Properties;

namespace VelleNix.Definitions.Series1000
{
    [LabelingConstraints(false, @"^([0-9A-Z-]){12}$", null, 12)]
    [MemorySizeConstraints(158, 1664, null, null, null)]
    [PowerModeConstraint(210, 4)]
    [BootloaderConstraints("VelleNix.Definitions.Series1000.BootloaderPR1000", 310, 468)]
    internal class HiTemp140FPR2 : HiTemp140R2
    {
        /// <summary>
        /// Constant true overrides the base rule that depends on the minor revision.
        /// </summary>
        protected override bool HasTriggerSettings => true;

        #region Initialization a

        protected override void InitializeName()
        {
            Name = "HiTemp140F-P-R2";
            Description = "RTD Sensor Temperature Data Logger R2";
        }

        protected override void DefineChannels()
        {
            var realTempChannel = new RealTempRTDChannel("RealTemp");
            realTempChannel.SetSensorRange(-200, 260);
            // Assigned, so the reading length is exactly this one channel's length.
            ReadingByteLength = realTempChannel.Length;
            MeasurementChannels.Add(realTempChannel);
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0.25);
        }

        #endregion
    }
}
