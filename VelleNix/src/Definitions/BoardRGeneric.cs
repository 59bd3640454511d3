
/*
 * Generic I2C R board that passes SupportedRevisions(3, 0, 0) and two flags to its base, fixes its
 * name and description, uses two-byte readings, and turns off alarms and engineering units.
 */
namespace VelleNix.Definitions
{
    internal class BoardRGeneric : Device_BoardR
    {
        internal BoardRGeneric(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(3, 0, 0), false, true)
        {
        }

        protected override void InitializeName()
        {
            Name = "Board I2C R Sensor Generic";
            Description = Strings.GenericBoardI2CDescription;
        }

        protected override void DefineChannels()
        {
            ReadingByteLength = 2;
        }

        protected override void InitializeAlarmFeatures(bool b)
        {
            // The argument is ignored, so the base alarm setup always receives false.
            base.InitializeAlarmFeatures(false);
        }

        protected override void InitializeEngineeringUnitsFeature()
        {
            Features.HasEngineeringUnits = false;
        }
    }
}
