/*
 * Same board description as the plain generic board on Device_1000R_HT, no channels, a two-byte
 * reading length, units off, and alarm features built with false, but firmware updates go through
 * Length128BootloaderPR1000.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Configuration.Attributes;
using System.IO;

namespace VelleNix.Definitions.Series1000
{
    [LabelingConstraints(false, @"^([0-9A-Za-z]){12}$", null, 12)]
    [MemorySizeConstraints(158, 1664, -1, -1, -1)]
    internal class BoardPRTemp1001Generic128 : Device_1000R_HT
    {
        /// <summary>
        /// Each read builds a new bootloader on the current Stream and, unlike the second-revision
        /// base, checks no bootloader feature flag first.
        /// </summary>
        internal override Bootloader Bootloader => new Length128BootloaderPR1000(Stream);

        protected override void InitializeName()
        {
            Name = "BOARD-PRTEMP1001-GENERIC-128";
            Description = "External RTD Board";
        }

        protected override void DefineChannels()
        {
            ReadingByteLength = 0x02;
        }

        protected override void InitializeAlarmFeatures(bool hasOpStat)
        {
            base.InitializeAlarmFeatures(false);
        }

        protected override void InitializeEngineeringUnitsFeature()
        {
            Features.HasEngineeringUnits = false;
        }
    }
}
