/*
 * Adapts the TransiTempEC device into a temperature logger. It reuses the inherited channel layout
 * but narrows the sensor range. Default calibration depends on the model: the two Sergeant
 * temperature models get intercept -0.1 and slope 1, and every other model keeps the inherited
 * defaults. It also turns on alarms for the first channel.
 */
using System;
using VelleNix.Channels;

namespace VelleNix
{
    internal class TempRetriever : TransiTempEC
    {
        #region Methods (5) 

        // Protected Methods (5) 

        /// <summary>
        /// Initializes the device's name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "TEMPRetriever";
            Description = "Temperature Logger";
            DefaultID = "0000010F";
        }

        /// <summary>
        /// Initializes the device's icon.
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = Properties.Resources._101A;
        }

        /// <summary>
        /// Defines the device's channel.
        /// </summary>
        protected override void DefineChannels()
        {
            // The base call runs first because it fills MeasurementChannels. Setting the range
            // afterward replaces whatever range the base assigned.
            base.DefineChannels();
            MeasurementChannels[0].SetSensorRange(-40, 80);
        }

        /// <summary>
        /// Set the calibration values
        /// </summary>
        protected override void InitializeDefaultCalibration()
        {
            if (ModelInformation.Model == Device.DeviceModel.SergeantTemp ||
                ModelInformation.Model == Device.DeviceModel.RHSergeantTemp)
            {
                CalibrationInfo channel = MeasurementChannels[0].Calibration;
                channel[0] = (Double)(-0.1);
                channel[1] = (Double)1;
            }
            else
            {
                base.InitializeDefaultCalibration();
            }
        }

        /// <summary>
        /// Initialize Default AlarmSettings
        /// </summary>
        protected override void InitializeDefaultAlarmSettings()
        {
            // The alarm fires outside a 0 to 50 band, after a delay of 180 seconds (three
            // minutes).
            AlarmSettings alarm = MeasurementChannels[0].AlarmSettings;
            alarm.Status.IsEnabled = true;
            alarm.AlarmSetpoint.Low = 0;
            alarm.AlarmSetpoint.High = 50;
            alarm.Delay = TimeSpan.FromSeconds(180);
        }

        #endregion Methods 
    }
}
