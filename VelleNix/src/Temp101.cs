/*
 * Describes a single-channel USB temperature logger on the Standard64 device base. It has one
 * Dallas temperature channel with offset-only calibration, and a raw alarm block is added to the
 * config parameters when the model has an alarm. It also sets defaults for name, icon, calibration
 * and alarm, and subclasses replace these steps one at a time.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using VelleNix.Units;
using MTCommon.Extensions;

namespace VelleNix
{
    internal partial class Temp101 : Device_Standard64
    {
        internal Temp101(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();

            // Runs after the base has filled ConfigParameters. The same alarm parameter object, at
            // location 32 with length 5, is stored both in the table and on channel 0.
            if (Features.AlarmFeatures.HasAlarm)
                ConfigParameters[ConfigTypes.NewAlarm] = MeasurementChannels[0].AlarmSettingsConfigParameter = new RawAlarmSettingsParameter(32, 5, Endianness.BigEndian, Features.TicksPerDay, MeasurementChannels[0]);
        }

        protected override void InitializeName()
        {
            Name = "Temp101 Series";
            Description = "Temp101 Series USB Logger";
            DefaultID = "Temp100";
        }

        protected override void InitializeIcon()
        {
            Icon = Resources._101;
        }

        protected override void DefineChannels()
        {
            // Only the low three bits of the subtype, 0 to 7, reach the channel; the sensor range
            // is then set to -40 through 80.
            Channel channel = new DallasTemperatureChannel((int)ModelInformation.Subtype & 7, Endianness.BigEndian, new CalCalcOffset(), UnitManager.GetUnitInfo(typeof(TemperatureC)));
            channel.SetSensorRange(-40, 80);

            // Assigned, not added, since this is the only channel.
            ReadingByteLength = channel.Length;

            MeasurementChannels.Add(channel);
        }

        protected override void DefineCalibration(int index)
        {
            MeasurementChannels[0].Calibration = new CalibrationInfo(index, ConfigParameters);
            // One offset parameter, big-endian, whose byte length matches the channel's reading
            // length.
            MeasurementChannels[0].Calibration.AddParameter(new OffsetTempDallasC(index, MeasurementChannels[0].Length, Endianness.BigEndian));
        }

        protected override void InitializeDefaultCalibration()
        {
            MeasurementChannels[0].Calibration[0] = -0.125;
        }

        protected override void InitializeDefaultAlarmSettings()
        {
            AlarmSettings alarmSettings = MeasurementChannels[0].AlarmSettings;

            alarmSettings.Status.IsEnabled = true;
            alarmSettings.AlarmSetpoint.Low = 0.0;
            alarmSettings.AlarmSetpoint.High = 50.0;
        }
    }
}
