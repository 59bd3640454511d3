/*
 * Defines a temperature logger on the 1000-series R2 base. It has one thermistor channel, alarms
 * with warning and delay, and no trigger settings. Its alarm-settings block replaces the one the
 * base layout registers. When readings are decoded, a flag bit in the raw bytes becomes a
 * time-stamp annotation on every channel value, and status bytes are not decoded.
 */
using System;
using System.Linq;
using VelleNix.Channels;

namespace VelleNix.Definitions
{
    internal class CryoTempR3 : Series1000.Device1000SeriesR2
    {
        internal CryoTempR3(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Properties
        protected override bool HasTriggerSettings => false;
        #endregion

        #region Method Overrides
        protected override void InitializeName()
        {
            Name = "TransiTemp II";
            Description = "Temperature Data Logger";
            DefaultID = "TransiTemp II";
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.TransiTempII_models;
        }

        protected override void InitializeAlarmFeatures(bool alarmsEnabled)
        {
            // The alarmsEnabled argument is not read, so alarm, warning and delay are always
            // switched on for this model.
            Features.AlarmFeatures.HasAlarm = true;
            Features.AlarmFeatures.HasAlarmWarning = true;
            Features.AlarmFeatures.HasAlarmDelay = true;
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(5);
        }

        protected override void DefineChannels()
        {
            Channel measurementChannel = new ThermistorTemperatureChannel(new CalCalcTwoPoint(), ushort.MaxValue,
                Endianness.LittleEndian);
            // ReadingByteLength is assigned rather than added to, so one reading is exactly this
            // channel's bytes.
            ReadingByteLength = measurementChannel.Length;
            MeasurementChannels.Add(measurementChannel);
        }

        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();

            // Alarm block at offset 97, 11 bytes long. It must come after the base call so it
            // replaces the AlarmSettings entry the base registered. The channel and
            // the config table share this one instance.
            CryoTempR3AlarmSettingsParameter alarmSettingsParameter = new CryoTempR3AlarmSettingsParameter(97, 11, Features.AlarmFeatures.HasAlarmWarning, Features.AlarmFeatures.HasAlarmDelay, Features.TicksPerDay, MeasurementChannels[0]);
            // Indexing channel 0 needs DefineChannels to have added the thermistor channel before
            // this runs.
            MeasurementChannels[0].AlarmSettingsConfigParameter = alarmSettingsParameter;
            ConfigParameters[VelleNix.Configuration.ConfigTypes.AlarmSettings] = alarmSettingsParameter;
        }

        protected override void ToggleConfiguration(bool enter)
        {
            // The enter flag is not read, so this wakes the device both when entering and when
            // leaving configuration, and the base implementation is not called.
            bool awake = Wake();
        }

        protected override void TranslateReadingFromBytes(Device.ReadingValue reading, byte[] readingBytes, bool processStatus)
        {
            string flashStatus = string.Empty;
            int offset = 0;

            // The status byte follows the timestamp, so the offset skips TimestampByteLength bytes
            // when readings carry timestamps.
            if (NeedsTimeStamps)
                offset += Features.TimestampByteLength;

            // Only a reading with no data yet is checked. The low bit of the status byte marks it:
            // 0x03 sets the annotation and 0x02 leaves it empty. The time stamp is read from the
            // reading before the base call, in local time.
            if (reading.Data == null || reading.Data.Length == 0)
            {
                if ((readingBytes[offset] & 0x01) != 0)
                {
                    flashStatus = reading.TimeStamp.ToLocalTime().ToString("M/d/yy h:mm:ss tt");
                }
            }

            base.TranslateReadingFromBytes(reading, readingBytes, processStatus);

            // After the base has filled ChannelValues, each value gets the same annotation, which
            // is an empty string when the flag was not set.
            foreach (Device.ReadingData readingValue in reading.ChannelValues)
            {
                readingValue.Annotation = flashStatus;
            }
        }

        protected override Device.ReadingStatus DecodeStatusBytes(byte[] rawStatusBytes, int id, int startTime)
        {
            return Device.ReadingStatus.OK;
        }

        protected override void InitializeDefaultAlarmSettings()
        {
            AlarmSettings channel1Settings = MeasurementChannels[0].AlarmSettings;
            // The single channel's default setpoints are -90 low and 40 high, in the channel's
            // units.
            channel1Settings.AlarmSetpoint.Low = -90d;
            channel1Settings.AlarmSetpoint.High = 40d;
        }

        public override bool IsCompatibleWithDevice(Device device)
        {
            // Matches only when the other device's model appears in CompatibleModels.
            return CompatibleModels.Contains(device.ModelInformation.Model);
        }

        #endregion Method Overrides
    }
}
