/*
 * Temp101 variant that changes only the identity strings and the default settings. It uses a -0.5
 * offset calibration and an active 30 to 60 alarm window. It otherwise keeps Temp101's channel,
 * calibration layout and alarm parameter.
 */
using VelleNix.Configuration;
#region NameSpaces

using VelleNix.Properties;
using VelleNix.Channels;

#endregion

namespace VelleNix
{
	internal class Temp100 : Temp101
    {
        #region Protected Methods

        protected override void InitializeName()
        {
            Name = "Temp100";
            Description = "Temp100 Temperature Data Logger";
            DefaultID = "evrera";
        }

        #region Override Initialize

        protected override void InitializeDefaultCalibration()
        {
            // Replaces Temp101's -0.125 default for the single offset calibration value.
            MeasurementChannels[0].Calibration[0] = -0.5;
        }

        protected override void InitializeDefaultAlarmSettings()
        {
            // Sets Status.IsActive, whereas Temp101 sets Status.IsEnabled. Both set new low and
            // high setpoints.
            var alarmSettings = MeasurementChannels[0].AlarmSettings;
            alarmSettings.Status.IsActive = true;
            alarmSettings.AlarmSetpoint.Low = 30.0;
            alarmSettings.AlarmSetpoint.High = 60.0;
        }

        #endregion Override Initialize

        #endregion Protected Methods
    }
}
