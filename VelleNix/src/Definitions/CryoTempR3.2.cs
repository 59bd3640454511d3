/*
 * Defines a single-channel thermistor logger on the second-revision 1000-series base, with alarms,
 * warnings and alarm delays enabled, no trigger settings and fixed default alarm limits. One alarm
 * settings object is shared between the first channel and the configuration table. While a stream
 * is scanned, a status byte after any timestamp decides whether every channel value of a reading
 * is annotated with the reading's local time, while status decoding reports OK for every reading.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Definitions.Series1000;
using System;
using System.Linq;

namespace VelleNix.Definitions
{
    internal class CryoTempR3 : Device1000SeriesR2
    {
        #region Properties

        /// <summary>
        /// Forced off for this model, replacing the base rule that turns trigger settings on for
        /// minor revisions above zero.
        /// </summary>
        protected override bool HasTriggerSettings => false;

        #endregion

        #region Initialization 

        protected override void InitializeName()
        {
            Name = "CryoTemp R3";
            Description = "Cryogenic Temperature Data Logger";
            DefaultID = "CPD";
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.TransiTempII_models;
        }

        protected override void InitializeAlarmFeatures(bool hasOpStat)
        {
            // Sets the flags directly without calling the base method, so hasOpStat has no effect;
            // LoadConfigParameters passes the warning and delay flags into the alarm settings
            // parameter.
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
            var thermTemp = new ThermistorTemperatureChannel(new CalCalcTwoPoint(), 
                0xFFFF, Endianness.LittleEndian);

            // Assigned, not added, so the reading length is exactly the one thermistor channel's
            // length.
            ReadingByteLength = thermTemp.Length;

            MeasurementChannels.Add(thermTemp);
        }

        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();
            // Built after the base call so it replaces whatever the base chain stored under the
            // AlarmSettings key; the same object goes to the channel and the table, so both see
            // one set of alarm settings.
            var alarmSettingsParameter =
                new CryoTempR3AlarmSettingsParameter(97, 11, Features.AlarmFeatures.HasAlarmWarning,
                    Features.AlarmFeatures.HasAlarmDelay, Features.TicksPerDay, MeasurementChannels[0]);
            MeasurementChannels[0].AlarmSettingsConfigParameter = alarmSettingsParameter;
            ConfigParameters[ConfigTypes.AlarmSettings] = alarmSettingsParameter;
        }

        protected override void ToggleConfiguration(bool configPower)
        {
            // Wakes the device whatever configPower says.
            this.Wake();
        }

        #endregion
        #region Stream Scanning

        protected override void TranslateReadingFromBytes(ReadingValue readingValue, byte[] readingBytes, bool isLogged)
        {
            var annotation = string.Empty;
            int index = 0;

            // Any timestamp bytes come first, so the status byte follows them; with a timestamp
            // length of 4 the status is readingBytes[4].
            if (NeedsTimeStamps)
                index += Features.TimestampByteLength;

            // The status byte is only examined when the reading has no data; otherwise the
            // annotation stays empty.
            if (readingValue.Data == null || readingValue.Data.Length == 0)
            {
                var status = readingBytes[index];

                // Bit 0 selects annotation: a status of 0x01 or 0x03 annotates, 0x02 does not; '/'
                // and ':' in the format become the current culture's separators.
                if ((status & 0x01) != 0)
                {
                    var dateTime = readingValue.TimeStamp;
                    dateTime = dateTime.ToLocalTime();

                    annotation = dateTime.ToString("MM/dd/yyyy HH:mm:ss");
                }
            }

            base.TranslateReadingFromBytes(readingValue, readingBytes, isLogged);

            // Runs after the base translation has filled ChannelValues; every value then receives
            // the annotation, an empty string when bit 0 was clear, overwriting any earlier one.
            foreach (var temp in readingValue.ChannelValues)
            {
                temp.Annotation = annotation;
            }
        }

        protected override ReadingStatus DecodeStatusBytes(byte[] bytes, int numberOfReportingChannels, int index)
        {
            // Returns OK whatever the bytes hold, so these status bytes never yield an error
            // status.
            return ReadingStatus.OK;
        }

        #endregion
        #region Calibration

        protected override void InitializeDefaultAlarmSettings()
        {
            // Defaults apply to the single channel at index 0: low -90, high 40.
            var settings = MeasurementChannels[0].AlarmSettings;
            settings.AlarmSetpoint.Low = -90;
            settings.AlarmSetpoint.High = 40;
        }
        
        #endregion
        public override bool IsCompatibleWithDevice(Device calDevice)
        {
            // True only when the other device's model appears in CompatibleModels.
            return CompatibleModels.Contains(calDevice.ModelInformation.Model);
        }
    }
}
