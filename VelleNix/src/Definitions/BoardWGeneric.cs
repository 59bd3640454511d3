
/*
 * Generic W board on the MiWi device base with SupportedRevisions(3, 0, 0), which fixes its name
 * and description, uses two-byte readings, and turns off alarms and engineering units.
 */
namespace VelleNix.Definitions
{
    internal class BoardWGeneric : BoardWMiWiDevice
    {
        internal BoardWGeneric(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(3, 0, 0))
        {
        }

        protected override void InitializeName()
        {
            Name = "Board W Sensor Generic";
            Description = Strings.GenericBoardI2CDescription;
        }

        protected override void DefineChannels()
        {
            ReadingByteLength = 2;
        }

        protected override void InitializeAlarmFeatures(bool b)
        {
            // The base is not called: the alarm flag is cleared directly, and the argument is
            // unused.
            Features.AlarmFeatures.HasAlarm = false;
        }

        protected override void InitializeDefaultEngineeringUnits()
        {
            Features.HasEngineeringUnits = false;
        }
    }
}
