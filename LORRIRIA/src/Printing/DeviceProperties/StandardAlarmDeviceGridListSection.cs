/*
 * Builds the printed alarm section for a device as a sequence of row groups: alarm status and
 * enable flags, then high and low setpoints in the device's display unit, then an optional
 * warning-setpoint group and an optional delay group. All values come from the first channel that
 * has alarm settings, together with the device's feature flags. HasAlarmWarning decides whether
 * the warning rows and the warning group appear, and HasAlarmDelay decides whether the delay group
 * appears. None of the groups has a heading, so the document generator separates them only with a
 * small top margin.
 */
using VelleNix;
using System.Collections.Generic;
using System.Linq;

namespace LORRIRIA.Printing.DeviceProperties
{
    public class StandardAlarmDeviceGridListSection : IGridListSection<Device>
    {
        public string Heading => Properties.Resources.Alarm;

        public virtual IEnumerable<GridListSubsection> GetSubsections(Device source)
        {
            var subsections = new List<GridListSubsection>();
            // First throws InvalidOperationException when no channel has alarm settings, so this
            // section must only be used for devices with such a channel.
            var channel = source.Channels.First(x => x.HasAlarmSettings);
            var alarmSettings = channel.AlarmSettings;

            var subsection = new GridListSubsection();
            var entries = new List<GridListEntry>();
            var statusValueConverter = new BoolToFaultWarningStringConverter();
            var boolValueConverter = new BoolToEnabledConverter();

            // Row order is alarm status, warning status, enable flag, then clear-with-pushbutton.
            // The two warning-related rows depend on the same HasAlarmWarning flag.
            entries.Add(statusValueConverter.GenerateEntry(Properties.DevicePropertiesAlarmRes.AlarmStatus, alarmSettings.Status.IsActive));
            if (source.Features.AlarmFeatures.HasAlarmWarning)
            {
                entries.Add(statusValueConverter.GenerateEntry(Properties.DevicePropertiesAlarmRes.AlarmWarning, alarmSettings.Status.IsWarnActive));
            }
            entries.Add(boolValueConverter.GenerateEntry(Properties.DevicePropertiesAlarmRes.EnableAlarmSettingsColon, alarmSettings.Status.IsEnabled));
            if (source.Features.AlarmFeatures.HasAlarmWarning)
            {
                entries.Add(boolValueConverter.GenerateEntry(Properties.DevicePropertiesAlarmRes.ClearAlarmWithPushbuttonColon, alarmSettings.Status.AllowClear));
            }
            subsection.Entries = entries;
            subsections.Add(subsection);

            subsection = new GridListSubsection();
            entries = new List<GridListEntry>();
            // The unit label is computed once from the channel and the engineering-unit status,
            // and it is reused for every setpoint row below.
            var unitFormat = (string)UnitToPrefUnitLabelConverter.Instance.Convert(new object[] { channel, source.EngineeringUnitStatus }, typeof(string), false, System.Globalization.CultureInfo.CurrentCulture);
            var unitConverter = new UnitConverter();
            var standardConverter = new UnitEntryGenerator();
            // The raw setpoint is converted using the channel, the reading rate in seconds and the
            // engineering-unit status. The result is unboxed as double, so the converter must
            // return a boxed double or the cast throws InvalidCastException.
            double high = (double)unitConverter.Convert(new object[] { alarmSettings.AlarmSetpoint.High, channel, source.ReadingRate.Seconds, source.EngineeringUnitStatus }, typeof(double), false, System.Globalization.CultureInfo.CurrentCulture);
            double low = (double)unitConverter.Convert(new object[] { alarmSettings.AlarmSetpoint.Low, channel, source.ReadingRate.Seconds, source.EngineeringUnitStatus }, typeof(double), false, System.Globalization.CultureInfo.CurrentCulture);
            // With warning support, rows come from GridEntryGenerator, which also takes each
            // setpoint's enabled flag. Without it, rows come from UnitEntryGenerator, which takes
            // no flag.
            if (source.Features.AlarmFeatures.HasAlarmWarning)
            {
                var converter = new GridEntryGenerator();
                entries.Add(converter.GenerateEntry(Properties.Resources.HighSetpointColon, high, unitFormat, alarmSettings.Status.IsHighAlarmEnabled));
                entries.Add(converter.GenerateEntry(Properties.Resources.LowSetpointColon, low, unitFormat, alarmSettings.Status.IsLowAlarmEnabled));
                // The setpoint group is added inside each branch rather than after the if, so it
                // comes before the warning group that this branch adds next.
                subsection.Entries = entries;
                subsections.Add(subsection);

                var subsection1 = new GridListSubsection();
                var entries1 = new List<GridListEntry>();
                // Warning setpoints go through the same conversion and unit label as the alarm
                // setpoints, so both groups print in one unit.
                double warnHigh = (double)unitConverter.Convert(new object[] { alarmSettings.WarnSetpoint.High, channel, source.ReadingRate.Seconds, source.EngineeringUnitStatus }, typeof(double), false, System.Globalization.CultureInfo.CurrentCulture);
                double warnLow = (double)unitConverter.Convert(new object[] { alarmSettings.WarnSetpoint.Low, channel, source.ReadingRate.Seconds, source.EngineeringUnitStatus }, typeof(double), false, System.Globalization.CultureInfo.CurrentCulture);
                entries1.Add(converter.GenerateEntry(Properties.DevicePropertiesAlarmRes.WarnHigh, warnHigh, unitFormat, alarmSettings.Status.IsHighWarnEnabled));
                entries1.Add(converter.GenerateEntry(Properties.DevicePropertiesAlarmRes.WarnLow, warnLow, unitFormat, alarmSettings.Status.IsLowWarnEnabled));

                subsection1.Entries = entries1;
                subsections.Add(subsection1);
            }
            else
            {
                entries.Add(standardConverter.GenerateEntry(Properties.Resources.HighSetpointColon, high, unitFormat));
                entries.Add(standardConverter.GenerateEntry(Properties.Resources.LowSetpointColon, low, unitFormat));
                subsection.Entries = entries;
                subsections.Add(subsection);
            }

            // The delay group holds the delay row and, only when the device also supports
            // cumulative delay, its enable flag.
            if (source.Features.AlarmFeatures.HasAlarmDelay)
            {
                var subsection2 = new GridListSubsection();
                var entries2 = new List<GridListEntry>();
                entries2.Add(new DelayEntryGenerator().GenerateEntry(alarmSettings.Delay));
                if (source.Features.AlarmFeatures.HasCumulativeAlarmDelay)
                {
                    entries2.Add(boolValueConverter.GenerateEntry(Properties.DevicePropertiesAlarmRes.UseCumulativeAlarmDelayColon, alarmSettings.Status.IsCumulativeDelayEnabled));
                }

                subsection2.Entries = entries2;
                subsections.Add(subsection2);
            }
            // The result holds two to four groups: status and setpoints always, then warning and
            // delay groups when supported.
            return subsections;
        }
    }
}
