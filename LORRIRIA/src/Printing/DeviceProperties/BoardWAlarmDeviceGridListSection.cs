/*
 * Builds the alarm section of a device properties printout and replaces the base class's
 * subsections. For each channel it emits three subsections in order. The first holds the alarm
 * status under a numbered channel heading. The second holds the high and low setpoints with their
 * unit. The third holds the alarm delay. Setpoints pass through a unit converter before they are
 * displayed, and the cumulative delay row depends on a device feature flag.
 */
using System.Collections.Generic;
using LORRIRIA.Printing.DeviceProperties.Entries;

namespace LORRIRIA.Printing.DeviceProperties
{
    public class BoardWAlarmDeviceGridListSection : StandardAlarmDeviceGridListSection
    {
        public override IEnumerable<GridListSubsection> GetSubsections(VelleNix.Device source)
        {
            var sections = new List<GridListSubsection>();

            var counter = 1;
            foreach (var channel in source.Channels)
            {
                var section = new GridListSubsection();

                // Only the first subsection of each channel carries the heading. The counter
                // starts at 1, so channels are numbered 1, 2, 3 in Channels order.
                section.Heading = channel.ToHeadingFormat(counter++); 

                var alarmSettings = channel.AlarmSettings;

                // Status
                var statusEntry = new BoolToFaultWarningStringConverter().GenerateEntry(LORRIRIA.Properties.DevicePropertiesAlarmRes.AlarmStatus, alarmSettings.Status.IsActive);
                section.Entries = new[] { statusEntry };
                sections.Add(section);

                var alarmSetpointAndUnitSubsection = new GridListSubsection();
                var alarmSetpointAndUnitEntries = new List<GridListEntry>();

                // The unit label is built from the channel and the device's engineering unit
                // status, and both setpoint entries share it.
                var alarmUnit = UnitToPrefUnitLabelConverter.Instance.Convert(new object[] { channel, source.EngineeringUnitStatus }, typeof(string), true, System.Globalization.CultureInfo.CurrentCulture) as string;

                var unitConverter = new UnitConverter();

                var genDoubleEntry = new GridEntryGenerator();

                // The raw setpoint is converted using the channel, the reading interval in seconds
                // and the engineering unit status. The result is then unboxed to double.
                var highAlarmValue = (double)unitConverter.Convert(new object[] { alarmSettings.AlarmSetpoint.High, channel, source.ReadingRate.Seconds, source.EngineeringUnitStatus }, typeof(double), true, System.Globalization.CultureInfo.CurrentCulture);
                var lowAlarmValue = (double)unitConverter.Convert(new object[] { alarmSettings.AlarmSetpoint.Low, channel, source.ReadingRate.Seconds, source.EngineeringUnitStatus }, typeof(double), true, System.Globalization.CultureInfo.CurrentCulture);

                // The enabled flag passed with each setpoint comes from the matching high or low
                // alarm status bit.
                alarmSetpointAndUnitEntries.Add(genDoubleEntry.GenerateEntry(Properties.Resources.HighSetpointColon, highAlarmValue, alarmUnit, alarmSettings.Status.IsHighAlarmEnabled));
                alarmSetpointAndUnitEntries.Add(genDoubleEntry.GenerateEntry(Properties.Resources.LowSetpointColon, lowAlarmValue, alarmUnit, alarmSettings.Status.IsLowAlarmEnabled));
                alarmSetpointAndUnitSubsection.Entries = alarmSetpointAndUnitEntries;
                sections.Add(alarmSetpointAndUnitSubsection);

                // Delay
                var delaySubsection = new GridListSubsection();
                var delayEntries = new List<GridListEntry>();

                delayEntries.Add(new DelayEntryGenerator().GenerateEntry(alarmSettings.Delay));
                // The cumulative delay entry is added only for devices whose alarm features report
                // cumulative alarm delay.
                if (source.Features.AlarmFeatures.HasCumulativeAlarmDelay)
                {
                    var genBooleanEntry = new BoolToEnabledConverter();
                    delayEntries.Add(genBooleanEntry.GenerateEntry(LORRIRIA.Properties.DevicePropertiesAlarmRes.UseCumulativeAlarmDelayColon, alarmSettings.Status.IsCumulativeDelayEnabled));
                }

                delaySubsection.Entries = delayEntries;
                sections.Add(delaySubsection);
            }

            return sections;
        }
    }
}
