/*
 * Defines a single-channel temperature logger on top of Device_Standard64 by overriding its setup
 * hooks. The hooks set the identity, one channel and its big-endian gain/offset calibration, and
 * the alarm-settings parameter. They also set the reading-rate table and default alarm values.
 * DefineCalibration, LoadConfigParameters and InitializeDefaultAlarmSettings all read
 * MeasurementChannels[0], so DefineChannels must have added the channel before they run. Bits of
 * ModelInformation.Subtype select behaviour: the low three bits go to the channel, and bit 3
 * switches on the pushbutton rate table.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Converters;
using VelleNix.Logging;
using MTCommon.Extensions;
using VelleNix.Properties;
using System.Drawing;

namespace VelleNix
{
    internal class TransiTempEC : Device_Standard64
    {
        protected override void InitializeName()
        {
            // Set the name of the device here, this name should not change
            // I.e. "RTC" should be set as 'RTC' not 'RTC-###', as 'RTC-002' or similar
            this.Name = "TransiTemp-EC";
            this.Description = "NTC Data Logger";
            this.DefaultID = "TT1";
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.TransiTemp_EC;
        }

        protected override void DefineChannels()
        {
            // Only the low three bits of Subtype reach the channel, because of the mask with 7.
            // For example, a Subtype of 0x0D passes 5.
            Channel channel = new DallasTemperatureChannel((int)ModelInformation.Subtype & 7, Endianness.BigEndian, new CalCalcTwoPoint(), "Celsius");

            channel.SetSensorRange(-20, 70);
            // The device reads exactly one channel, so a reading's byte length is that channel's
            // length.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);

        }

        protected override void DefineCalibration(int startIndex)
        {
            

            Endianness e = Endianness.BigEndian;
            // The gain parameter starts at startIndex and the offset parameter sits two bytes
            // after it, both big-endian like the channel.
            MeasurementChannels[0].Calibration = new CalibrationInfo(startIndex, ConfigParameters);
            MeasurementChannels[0].Calibration.AddParameter(new OffsetTypeC(startIndex + 2, e));
            MeasurementChannels[0].Calibration.AddParameter(new GainTypeC(startIndex, e));
        }
    

        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();

            // This location depends on the channel's byte length: a 2-byte channel uses the second
            // value.
            int rangeSettingLocation = -8;
            if (MeasurementChannels[0].Length == 2)
            {
                rangeSettingLocation = -24576;
            }

            int startIndex = 5;

            // With an alarm delay the alarm-settings block starts at 7 instead of 5.
            if (Features.AlarmFeatures.HasAlarmDelay)
            {
                startIndex += 2;
            }

            // The same parameter object is stored both in ConfigParameters and on the channel, so
            // changes made through either are seen by the other.
            ConfigParameters[ConfigTypes.ALARM_SETTINGS] = MeasurementChannels[0].AlarmSettingsConfigParameter = new CalShiftAlarmSettingsParameter(0x20, startIndex, Endianness.BigEndian, Features.AlarmFeatures.HasAlarmWarning, Features.AlarmFeatures.HasAlarmDelay, Features.TicksPerDay,
                rangeSettingLocation, MeasurementChannels[0]);

        }

        protected override void IntializeSupportedReadingRates()
        {
            //get the feature byte
            byte flags = (byte)ModelInformation.Subtype;

            //check if bit set is set
            bool pushbutton = flags.BitTest(3);

            // This calls the base class's LoadReadingRates, not the override below, so the
            // pushbutton table comes from Device_Standard64. The return skips the local full
            // table.
            if (pushbutton)
            {
                //load the supported rates
                base.LoadReadingRates(1);
                return;
            }

            //load the supported rates
            LoadReadingRates(0);

        }

        /// <summary>
        /// Each entry is added only when its index is at least maxRate. For example, 0 keeps all
        /// sixteen entries from 5 to 1800, 3 keeps the thirteen entries from 30 upward, and
        /// anything above 15 leaves the table empty.
        /// </summary>
        protected override void LoadReadingRates(double maxRate)
        {
            // Clearing first makes a repeated call rebuild the table rather than add keys that are
            // already there.
            SupportedReadingRatesDefinitions.Clear();

            // if maxRate is 0 (disable pushbutton) then load all rates
            if(0 >= maxRate)
            {
                // Entries are keyed by their second value, with the index as the first argument,
                // so lookups use the rate value rather than the index.
                SupportedReadingRatesDefinitions.Add(5, new Device.ReadingRateInfo(0, 5));
            }
            

            if (1 >= maxRate)
                SupportedReadingRatesDefinitions.Add(10, new Device.ReadingRateInfo(1, 10));

            if (2 >= maxRate)
                SupportedReadingRatesDefinitions.Add(15, new Device.ReadingRateInfo(2, 15));

            if (3 >= maxRate)
                SupportedReadingRatesDefinitions.Add(30, new Device.ReadingRateInfo(3, 30));

            if (4 >= maxRate)
                SupportedReadingRatesDefinitions.Add(60, new Device.ReadingRateInfo(4, 60));

            if (5 >= maxRate)
                SupportedReadingRatesDefinitions.Add(120, new Device.ReadingRateInfo(5, 120));

            if (6 >= maxRate)
                SupportedReadingRatesDefinitions.Add(180, new Device.ReadingRateInfo(6, 180));
            if (7 >= maxRate)
                SupportedReadingRatesDefinitions.Add(240, new Device.ReadingRateInfo(7, 240));
            if (8 >= maxRate)
                SupportedReadingRatesDefinitions.Add(300, new Device.ReadingRateInfo(8, 300));
            if (9 >= maxRate)
                SupportedReadingRatesDefinitions.Add(360, new Device.ReadingRateInfo(9, 360));
            if (10 >= maxRate)
                SupportedReadingRatesDefinitions.Add(420, new Device.ReadingRateInfo(10, 420));
            if (11 >= maxRate)
                SupportedReadingRatesDefinitions.Add(480, new Device.ReadingRateInfo(11, 480));
            if (12 >= maxRate)
                SupportedReadingRatesDefinitions.Add(540, new Device.ReadingRateInfo(12, 540));
            if (13 >= maxRate)
                SupportedReadingRatesDefinitions.Add(600, new Device.ReadingRateInfo(13, 600));
            if (14 >= maxRate)
                SupportedReadingRatesDefinitions.Add(900, new Device.ReadingRateInfo(14, 900));
            if (15 >= maxRate)
                SupportedReadingRatesDefinitions.Add(1800, new Device.ReadingRateInfo(15, 1800));
        }

        protected override void InitializeDefaultAlarmSettings()
        {
            // Default Alarm Settings should enable the Alarm
            AlarmSettings settings = this.MeasurementChannels[0].AlarmSettings;
            settings.Status.IsEnabled = true;
            settings.AlarmSetpoint.Low = -2;
            settings.AlarmSetpoint.High = 1;
        }

        protected override void StartDevice()
        {
            // With the pushbutton enabled this override does nothing, so the base start sequence
            // is not run from here.
            if (IsPushbuttonEnabled == false)
            {
                base.StartDevice();
            }
        }

    }
}
