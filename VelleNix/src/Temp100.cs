/*
 * Temp101 variant that changes the name strings, uses a default calibration of -0.5 and sets a
 * default alarm of 30 to 60 marked active. The channel, calibration layout and config parameters
 * all come from Temp101.
 */
namespace VelleNix
{
    internal class Temp100 : Temp101
    {
        internal Temp100(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "Temp100 Series";
            Description = "Temp100 Series USB Logger";
            DefaultID = "Temp100";
        }

        protected override void InitializeDefaultCalibration()
        {
            MeasurementChannels[0].Calibration[0] = -0.5;
        }

        protected override void InitializeDefaultAlarmSettings()
        {
            AlarmSettings alarmSettings = MeasurementChannels[0].AlarmSettings;

            alarmSettings.Status.IsActive = true;
            alarmSettings.AlarmSetpoint.Low = 30.0;
            alarmSettings.AlarmSetpoint.High = 60.0;
        }
    }
}
