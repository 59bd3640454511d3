/*
 * Adapts Device_1000R_HT to one model that sets its own name and description, uses two-byte
 * readings, and turns off alarm and engineering-unit features.
 */
namespace VelleNix.Definitions
{
    internal class BoardCGeneric : Device_1000R_HT
	{
        internal BoardCGeneric(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            this.Name = Strings.TibboC;
            this.Description = Strings.TibboCDescription;
        }

        protected override void DefineChannels()
        {
            // The base DefineChannels is not called here; only the reading length is set.
            ReadingByteLength = 2;
        }

        protected override void InitializeAlarmFeatures(bool enableAlarmFeatures)
        {
            // Passes false regardless of the argument, so a request to enable alarm features is
            // ignored.
            base.InitializeAlarmFeatures(false);
        }

        protected override void InitializeEngineeringUnitsFeature()
        {
            Features.HasEngineeringUnits = false;
        }
	}
}
