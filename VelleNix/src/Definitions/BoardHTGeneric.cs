
/*
 * Generic I2C HT board that fixes its name and description, uses two-byte readings, and turns off
 * alarms and engineering units through the base setup hooks.
 */
namespace VelleNix.Definitions
{
    internal class BoardHTGeneric : Device_1000R_HT
    {
        internal BoardHTGeneric(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "Board I2C HT Sensor Generic";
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
