/*
 * Describes one device model with a single temperature channel. The constructor sets a minimum
 * packet size, and the overrides fill in the model's name, its channel list, its reading rates and
 * its default alarm limits. DefineChannels sets ReadingByteLength from the one channel it adds, so
 * an override that calls it first can extend that length. The alarm defaults read
 * MeasurementChannels[0], so they depend on that channel already being in the list. Which rate
 * table is loaded depends on bit 3 of the model subtype.
 */
using System;
using VelleNix.Channels;
using MTCommon.Extensions;

namespace VelleNix
{
    internal class EVVIRIO : Device_Special128
    {
        internal EVVIRIO(ModelInformation model) : base(model)
        {
            // Set after the base constructor has run, so it replaces any value the base
            // constructor assigned.
            MinPacketSize = 4096;
        }

        protected override void InitializeName()
        {
            Name = "Clik TerinoX EVVIRIO";
            Description = "Waste Autoclave and Temperature Monitor";
            DefaultID = "300NP5";
        }

        protected override void DefineChannels()
        {
            // Only the low three bits of the subtype reach the channel, a value from 0 to 7; for
            // example, subtype 0x0B passes 3.
            Channel DallasTemperature = new DallasTemperatureChannel((int)ModelInformation.Subtype & 0x7, Endianness.BigEndian, new CalCalcTwoPoint(), "");
            DallasTemperature.SetSensorRange(-40, 80);
            // Assigned rather than added, so the reading size starts from this channel alone.
            ReadingByteLength = DallasTemperature.Length;
            MeasurementChannels.Add(DallasTemperature);
        }

        protected override void IntializeSupportedReadingRates()
        {
            // When bit 3 of the subtype is set, the base class's own rate table is loaded instead
            // of the override below.
            if (((byte)ModelInformation.Subtype).BitTest(3))
            {
                base.LoadReadingRates(1);
                return;
            }

            LoadReadingRates(1);
        }

        protected override void LoadReadingRates(double maxRate)
        {
            // Cleared first so a repeated call starts from an empty set and does not add onto
            // earlier entries.
            SupportedReadingRatesDefinitions.Clear();
            // Each of these two loops runs at most once because of the break, so it works as a
            // single test against maxRate.
            for (double rate = 0; rate < maxRate; rate++)
            {
                SupportedReadingRatesDefinitions.Add(5, new ReadingRateInfo(0, 5));
                break;
            }
            for (double rate = 1; rate < maxRate; rate++)
            {
                SupportedReadingRatesDefinitions.Add(60, new ReadingRateInfo(1, 60));
                break;
            }
            // With maxRate 1, the first loop adds the 5-second entry, the second adds nothing
            // because 1 < 1 fails, and every test from here on passes, giving 5 and 120 through
            // 21600 seconds.
            if (2 >= maxRate) SupportedReadingRatesDefinitions.Add(120, new ReadingRateInfo(2, 120));
            if (3 >= maxRate) SupportedReadingRatesDefinitions.Add(180, new ReadingRateInfo(3, 180));
            if (4 >= maxRate) SupportedReadingRatesDefinitions.Add(240, new ReadingRateInfo(4, 240));
            if (5 >= maxRate) SupportedReadingRatesDefinitions.Add(300, new ReadingRateInfo(5, 300));
            if (6 >= maxRate) SupportedReadingRatesDefinitions.Add(360, new ReadingRateInfo(6, 360));
            if (7 >= maxRate) SupportedReadingRatesDefinitions.Add(480, new ReadingRateInfo(7, 480));
            if (8 >= maxRate) SupportedReadingRatesDefinitions.Add(600, new ReadingRateInfo(8, 600));
            if (9 >= maxRate) SupportedReadingRatesDefinitions.Add(900, new ReadingRateInfo(9, 900));
            if (10 >= maxRate) SupportedReadingRatesDefinitions.Add(1200, new ReadingRateInfo(10, 1200));
            if (11 >= maxRate) SupportedReadingRatesDefinitions.Add(1800, new ReadingRateInfo(11, 1800));
            if (12 >= maxRate) SupportedReadingRatesDefinitions.Add(3600, new ReadingRateInfo(12, 3600));
            if (13 >= maxRate) SupportedReadingRatesDefinitions.Add(7200, new ReadingRateInfo(13, 7200));
            if (14 >= maxRate) SupportedReadingRatesDefinitions.Add(14400, new ReadingRateInfo(14, 14400));
            if (15 >= maxRate) SupportedReadingRatesDefinitions.Add(21600, new ReadingRateInfo(15, 21600));
        }

        protected override void InitializeDefaultAlarmSettings()
        {
            AlarmSettings alarmSettings = MeasurementChannels[0].AlarmSettings;

            alarmSettings.Status.IsEnabled = alarmSettings.Status.IsLowAlarmEnabled = alarmSettings.Status.IsHighAlarmEnabled = true;
            alarmSettings.Status.IsLowWarnEnabled = true;
            alarmSettings.Status.IsHighWarnEnabled = true;

            // The warning band of -2 to 1 lies inside the alarm band of -4 to 2, so a reading that
            // moves outward crosses a warning limit before an alarm limit.
            alarmSettings.AlarmSetpoint.Low = -4;
            alarmSettings.AlarmSetpoint.High = 2;

            alarmSettings.WarnSetpoint.Low = -2;
            alarmSettings.WarnSetpoint.High = 1;

            alarmSettings.Delay = TimeSpan.FromSeconds(3 * 60);
        }
    }
}
