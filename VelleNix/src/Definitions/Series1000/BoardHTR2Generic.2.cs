/*
 * Describes a second-revision board with no measurement channels, a fixed two-byte reading length,
 * engineering units off and alarm features built as if no operating status exists. Its labels must
 * be exactly 12 letters or digits.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Configuration.Attributes;
using VelleNix.Definitions.Series1000;

namespace VelleNix.Definitions.Series1000
{
    [LabelingConstraints(false, @"^([0-9A-Za-z]){12}$", null, 12)]
    [MemorySizeConstraints(158, 1664, -1, -1, -1)]
    internal class BoardHTR2Generic : Device1000SeriesR2
    {
        protected override void InitializeName()
        {
            Name = "BOARD-HTR2-GENERIC";
            Description = "External RTD Board";
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.HiTemp140_icon;
        }

        protected override void DefineChannels()
        {
            // Set without any channel, so the length is fixed at 2 rather than derived from
            // channels.
            ReadingByteLength = 0x02;
        }

        protected override void InitializeAlarmFeatures(bool hasOpStat)
        {
            // Passes false to the base whatever hasOpStat the caller gave.
            base.InitializeAlarmFeatures(false);
        }

        protected override void InitializeEngineeringUnitsFeature()
        {
            Features.HasEngineeringUnits = false;
        }

    }
}
