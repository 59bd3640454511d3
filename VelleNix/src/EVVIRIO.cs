/*
 * Describes a one-channel temperature logger. It names the device and builds one Dallas
 * temperature channel from the model subtype. It picks a reading-rate table by a subtype bit and
 * sets default alarm and warning limits on the first channel. EVVIRIORH calls DefineChannels
 * through base and appends its channel afterwards, so the temperature channel stays at index 0.
 */
using System;
using VelleNix.Channels;
using MTCommon.Extensions;

namespace VelleNix
{
    /// <summary>
    /// EVVIRIO logger
    /// </summary>
    internal class EVVIRIO : Device_Special128
    {
        /// <summary>
        /// Constructor for a EVVIRIO device
        /// </summary>
        /// <param name="modelInformation">The device model information</param>
        internal EVVIRIO(ModelInformation modelInformation) : base(modelInformation)
        {
            // This is assigned after the base constructor runs, so this value replaces any minimum
            // set there.
            MinPacketSize = 4096;
        }

        /// <summary>
        /// Sets the names and descriptions for EVVIRIO
        /// </summary>
        protected override void InitializeName()
        {
            Name = "EVVIRIO-4";
            Description = "Dual Show Display Data Logger";
            DefaultID = "EVVIRIO-4";
        }

        protected override void DefineChannels()
        {
            // The low three bits of the subtype (0x07 mask) become the channel's first argument.
            // For example, subtype 0x0B yields 3, leaving bit 3 for the reading-rate choice below.
            Channels.Channel ch1 = new DallasTemperatureChannel((int)(ModelInformation.Subtype & 0x07), Endianness.BigEndian, new CalCalcTwoPoint(), "°C");
            ch1.SetSensorRange(-40, 80);

            // The length is assigned, not added, because this is the first channel. EVVIRIORH adds
            // the humidity channel's length after calling this method.
            ReadingByteLength = ch1.Length;
            MeasurementChannels.Add(ch1);
        }

        protected override void IntializeSupportedReadingRates()
        {
            // Both branches pass 1. When BitTest(3) is true, the base class's rate table is used;
            // otherwise the fixed table in this class is used.
            if (((byte)ModelInformation.Subtype).BitTest(3))
            {
                base.LoadReadingRates(1);
            }
            else
            {
                LoadReadingRates(1);
            }
        }


        /// <summary>
        /// Rebuilds the rate table keyed by interval in seconds, each entry pairing a rate index
        /// with that interval. An index is kept only when it is at least maxRate, so maxRate 1
        /// drops the 5-second entry and keeps 15 rates from 60 seconds to 6 hours.
        /// </summary>
        protected override void LoadReadingRates(double maxRate)
        {
            // Clearing first lets the method run again without Add throwing on a key that is
            // already present.
            SupportedReadingRatesDefinitions.Clear();

            if (0 >= maxRate)
                SupportedReadingRatesDefinitions.Add(5, new ReadingRateInfo(0, 5));

            if (1 >= maxRate)
                SupportedReadingRatesDefinitions.Add(60, new ReadingRateInfo(1, 60));

            if (2 >= maxRate)
                SupportedReadingRatesDefinitions.Add(2 * 60, new ReadingRateInfo(2, 2 * 60));

            if (3 >= maxRate)
                SupportedReadingRatesDefinitions.Add(3 * 60, new ReadingRateInfo(3, 3 * 60));

            if (4 >= maxRate)
                SupportedReadingRatesDefinitions.Add(4 * 60, new ReadingRateInfo(4, 4 * 60));

            if (5 >= maxRate)
                SupportedReadingRatesDefinitions.Add(5 * 60, new ReadingRateInfo(5, 5 * 60));

            if (6 >= maxRate)
                SupportedReadingRatesDefinitions.Add(6 * 60, new ReadingRateInfo(6, 6 * 60));

            // Index 7 maps to 8 minutes; the table has no 7-minute rate.
            if (7 >= maxRate)
                SupportedReadingRatesDefinitions.Add(8 * 60, new ReadingRateInfo(7, 8 * 60));

            if (8 >= maxRate)
                SupportedReadingRatesDefinitions.Add(10 * 60, new ReadingRateInfo(8, 10 * 60));

            if (9 >= maxRate)
                SupportedReadingRatesDefinitions.Add(15 * 60, new ReadingRateInfo(9, 15 * 60));

            if (10 >= maxRate)
                SupportedReadingRatesDefinitions.Add(20 * 60, new ReadingRateInfo(10, 20 * 60));

            if (11 >= maxRate)
                SupportedReadingRatesDefinitions.Add(30 * 60, new ReadingRateInfo(11, 30 * 60));

            if (12 >= maxRate)
                SupportedReadingRatesDefinitions.Add(60 * 60, new ReadingRateInfo(12, 60 * 60));

            if (13 >= maxRate)
                SupportedReadingRatesDefinitions.Add(2 * 60 * 60, new ReadingRateInfo(13, 2 * 60 * 60));

            if (14 >= maxRate)
                SupportedReadingRatesDefinitions.Add(4 * 60 * 60, new ReadingRateInfo(14, 4 * 60 * 60));

            if (15 >= maxRate)
                SupportedReadingRatesDefinitions.Add(6 * 60 * 60, new ReadingRateInfo(15, 6 * 60 * 60));
        }

        /// <summary>
        /// Create default alarm settings
        /// </summary>
        protected override void InitializeDefaultAlarmSettings()
        {
            const bool ALARM_ENABLED = true;
            // Only the first channel gets default alarms, so the humidity channel added in
            // EVVIRIORH keeps whatever it starts with.
            AlarmSettings alarmSettings = MeasurementChannels[0].AlarmSettings;

            alarmSettings.Status.IsEnabled = ALARM_ENABLED;
            alarmSettings.Status.IsLowAlarmEnabled = ALARM_ENABLED;
            alarmSettings.Status.IsHighAlarmEnabled = ALARM_ENABLED;
            alarmSettings.Status.IsLowWarnEnabled = ALARM_ENABLED;
            alarmSettings.Status.IsHighWarnEnabled = ALARM_ENABLED;

            // The warning band (-2 to 1) sits inside the alarm band (-4 to 2), so a reading
            // drifting out of range crosses a warning limit before an alarm limit.
            alarmSettings.AlarmSetpoint.Low = -4;
            alarmSettings.AlarmSetpoint.High = 2;
            alarmSettings.WarnSetpoint.Low = -2;
            alarmSettings.WarnSetpoint.High = 1;

            alarmSettings.Delay = TimeSpan.FromSeconds(180.0);
        }

    }
}
