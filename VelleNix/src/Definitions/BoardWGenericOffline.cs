
/*
 * Offline counterpart of the generic W board, with SupportedRevisions(3, 0, 0). It fixes the name
 * and description, uses two-byte readings, and turns off alarms and engineering units, and the
 * offline RF2000 A2109 variant builds on it.
 */
namespace VelleNix.Definitions
{
    internal class BoardWGenericOffline : BoardWMiWiDeviceOffline
    {
        internal BoardWGenericOffline(ModelInformation modelInformation)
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
