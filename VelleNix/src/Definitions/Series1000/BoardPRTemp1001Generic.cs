/*
 * Has the same board-level setup and displayed name as the R2 generic board. It is built directly
 * on Device_1000R_HT, so it keeps that class's configuration layout and icon.
 */
using VelleNix.Channels;
using VelleNix.Configuration;

namespace VelleNix.Definitions.Series1000
{
    internal class BoardPRTemp1001Generic : Device_1000R_HT
    {
        internal BoardPRTemp1001Generic(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Method Overrides
        protected override void InitializeName()
        {
            Name = "PR1001-128EXT";
            Description = "Board Level Data Logger";
        }

        protected override void DefineChannels()
        {
            // No channel is added; each reading is a fixed 2 bytes.
            ReadingByteLength = 2;
        }

        protected override void InitializeAlarmFeatures(bool alarmsEnabled)
        {
            base.InitializeAlarmFeatures(false);

        }

        protected override void InitializeEngineeringUnitsFeature()
        {
            Features.HasEngineeringUnits = false;
        }
        #endregion Method Overrides
    }
}
