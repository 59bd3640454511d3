/*
 * Single-channel temperature logger on Device_Standard64. It defines one big-endian temperature
 * channel with a -40 to 80 range and an offset-only calibration. When the feature set reports
 * alarm support, it also adds an alarm settings parameter. Default values fill a -0.125 offset and
 * an enabled 0 to 50 alarm window.
 */
using VelleNix.Configuration;
#region NameSpaces

using VelleNix.Properties;
using VelleNix.Channels;

#endregion

namespace VelleNix
{
	internal class Temp101 : Device_Standard64
    {
        internal Temp101(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Protected Methods

        protected override void LoadConfigParameters()
        {
            // The base parameters are loaded first; the alarm parameter is then added on top of
            // them.
            base.LoadConfigParameters();

            //Loading Alarm Settings Parameter
            if (Features.AlarmFeatures.HasAlarm)
            {
                // The alarm block is 5 bytes at config offset 0x20, big-endian, and uses
                // TicksPerDay for its time fields. The same object is attached to the channel and
                // to ConfigParameters, so both refer to one instance.
                var alarmParameter = new RawAlarmSettingsParameter(0x20,
                    5, Endianness.BigEndian, Features.TicksPerDay, MeasurementChannels[0]);
                MeasurementChannels[0].AlarmSettingsConfigParameter = alarmParameter;
                ConfigParameters[ConfigTypes.AlarmSettings] = alarmParameter;
            }
        }

        protected override void InitializeName()
        {
            Name = "Temp101";
            Description = "Temp101 Temperature Logger";
            DefaultID = "evrera";
        }

        #region Override Initialize

        protected override void InitializeIcon()
        {
            Icon = Resources._101;
        }

        protected override void DefineChannels()
        {
            // The low three bits of the subtype (0..7) are passed to the channel. For example,
            // subtype 0x0D gives 5.
            Channel ch = new DallasTemperatureChannel((int)ModelInformation.Subtype & 0x7, Endianness.BigEndian,
                new CalCalcOffset(), "Temperature");
            ch.SetSensorRange(-40.0, 80.0);
            // This is assigned rather than added to, so the reading length equals this one
            // channel's length.
            ReadingByteLength = ch.Length;
            MeasurementChannels.Add(ch);
        }

        protected override void DefineCalibration(int start)
        {
            MeasurementChannels[0].Calibration = new CalibrationInfo(start, ConfigParameters);
            // There is one offset parameter at the start offset, sized by the channel's reading
            // length. That makes the offset the only calibration value.
            MeasurementChannels[0].Calibration.AddParameter(new OffsetTempDallasC(start, MeasurementChannels[0].Length, Endianness.BigEndian));
        }

        protected override void InitializeDefaultCalibration()
        {
            MeasurementChannels[0].Calibration[0] = -0.125;
        }

        protected override void InitializeDefaultAlarmSettings()
        {
            var alarmSettings = MeasurementChannels[0].AlarmSettings;
            alarmSettings.Status.IsEnabled = true;
            alarmSettings.AlarmSetpoint.Low = 0.0;
            alarmSettings.AlarmSetpoint.High = 50.0;
        }

        #endregion Override Initialize

        #endregion Protected Methods
    }
}
