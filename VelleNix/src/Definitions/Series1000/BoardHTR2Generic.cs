/*
 * Defines a board-level logger on the R2 base. It adds no measurement channels, fixes each reading
 * at 2 bytes, and turns off alarms and engineering units.
 */
using VelleNix.Channels;
using VelleNix.Configuration;

namespace VelleNix.Definitions.Series1000
{
    internal class BoardHTR2Generic : Device1000SeriesR2
    {
        internal BoardHTR2Generic(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Method Overrides
        protected override void InitializeName()
        {
            Name = "PR1001-128EXT";
            Description = "Board Level Data Logger";
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.HiTemp140_icon;
        }

        protected override void DefineChannels()
        {
            // No channel is added, so this fixed 2 is the whole reading size.
            ReadingByteLength = 2;
        }

        protected override void InitializeAlarmFeatures(bool alarmsEnabled)
        {
            // Passes false whatever the caller asked, so alarms stay disabled for this board.
            base.InitializeAlarmFeatures(false);

        }

        protected override void InitializeEngineeringUnitsFeature()
        {
            Features.HasEngineeringUnits = false;
        }
        #endregion Method Overrides
    }
}
