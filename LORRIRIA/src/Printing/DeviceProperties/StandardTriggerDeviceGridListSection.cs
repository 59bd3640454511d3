/*
 * Builds the printed trigger section for a device from its trigger settings and the first channel
 * that has a trigger. A mode row comes first, then a high group and a low group, each starting
 * with its enable flag. In two-point mode each group shows a start and a stop setpoint. Any other
 * mode is printed as window mode, which shows single high and low setpoints plus a third group
 * with the fill-memory flag and the sample count. Every setpoint is converted with a fixed
 * precision and labelled with the channel's display unit.
 */
using VelleNix;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LORRIRIA.Printing.DeviceProperties
{
    public class StandardTriggerDeviceGridListSection : IGridListSection<Device>
    {
        /// <summary>
        /// This value is passed as the fifth converter argument for every trigger setpoint, unlike
        /// the alarm section, which passes only four.
        /// </summary>
        protected int DefaultPrecision => 4;

        public string Heading => Properties.Resources.Trigger;

        public virtual IEnumerable<GridListSubsection> GetSubsections(Device source)
        {
            var subsections = new List<GridListSubsection>();
            var triggerSettings = source.TriggerSettings;
            // Only TwoPoint takes the two-point path. Every other mode value falls through to the
            // window layout.
            bool isTwoPoint = triggerSettings.Status.TriggerMode == VelleNix.Configuration.TriggerMode.TwoPoint;
            // First throws InvalidOperationException if no channel has a trigger.
            var channel = source.Channels.First(x => x.HasTrigger);
            var unitConverter = new UnitConverter();
            var valueConverter = new BoolToEnabledConverter();
            var standardConverter = new UnitEntryGenerator();
            var unitFormat = (string)UnitToPrefUnitLabelConverter.Instance.Convert(new object[] { channel, source.EngineeringUnitStatus }, typeof(string), false, CultureInfo.CurrentCulture);
            var modeValue = isTwoPoint ? Properties.Resources.TwoPoint : Properties.Resources.Window;
            subsections.Add(new GridListSubsection()
            {
                Entries = new[] { new GridListEntry(Properties.Resources.TriggerModeColon, modeValue) }
            });

            // Both enable rows are built once before the branch because both layouts place them
            // first in their high and low groups.
            var enableHighValue = valueConverter.GenerateEntry(Properties.Resources.EnableHighTriggerColon, triggerSettings.Status.IsHighTriggerEnabled);
            var enableLowValue = valueConverter.GenerateEntry(Properties.Resources.EnableLowTriggerColon, triggerSettings.Status.IsLowTriggerEnabled);

            if (isTwoPoint)
            {
                var subsection = new GridListSubsection();
                var entries = new List<GridListEntry>();

                // In two-point mode the high group pairs StartSetpoint.High with
                // StopSetpoint.High, and the local named off holds the latter.
                double high = (double)unitConverter.Convert(new object[] { triggerSettings.StartSetpoint.High, channel, source.ReadingRate.Seconds, source.EngineeringUnitStatus, DefaultPrecision }, typeof(double), false, CultureInfo.CurrentCulture);
                double off = (double)unitConverter.Convert(new object[] { triggerSettings.StopSetpoint.High, channel, source.ReadingRate.Seconds, source.EngineeringUnitStatus, DefaultPrecision }, typeof(double), false, CultureInfo.CurrentCulture);

                entries.Add(enableHighValue);
                entries.Add(standardConverter.GenerateEntry(Properties.Resources.StartHighSetpointColon, high, unitFormat));
                entries.Add(standardConverter.GenerateEntry(Properties.Resources.StopHighSetpointColon, off, unitFormat));
                subsection.Entries = entries;
                subsections.Add(subsection);

                var subsection1 = new GridListSubsection();
                var entries1 = new List<GridListEntry>();
                double low = (double)unitConverter.Convert(new object[] { triggerSettings.StartSetpoint.Low, channel, source.ReadingRate.Seconds, source.EngineeringUnitStatus, DefaultPrecision }, typeof(double), false, CultureInfo.CurrentCulture);
                // The local named highSetpoint holds the converted StopSetpoint.Low and is printed
                // as the stop-low row.
                double highSetpoint = (double)unitConverter.Convert(new object[] { triggerSettings.StopSetpoint.Low, channel, source.ReadingRate.Seconds, source.EngineeringUnitStatus, DefaultPrecision }, typeof(double), false, CultureInfo.CurrentCulture);

                entries1.Add(enableLowValue);
                entries1.Add(standardConverter.GenerateEntry(Properties.Resources.StartLowSetpointColon, low, unitFormat));
                entries1.Add(standardConverter.GenerateEntry(Properties.Resources.StopLowSetpointColon, highSetpoint, unitFormat));
                subsection1.Entries = entries1;
                subsections.Add(subsection1);
            }
            else
            {
                var subsection = new GridListSubsection();
                var entries = new List<GridListEntry>();

                // Window mode uses the single Setpoint pair instead of separate start and stop
                // setpoints.
                double high = (double)unitConverter.Convert(new object[] { triggerSettings.Setpoint.High, channel, source.ReadingRate.Seconds, source.EngineeringUnitStatus, DefaultPrecision }, typeof(double), false, CultureInfo.CurrentCulture);

                entries.Add(enableHighValue);
                entries.Add(standardConverter.GenerateEntry(Properties.Resources.HighSetpointColon, high, unitFormat));
                subsection.Entries = entries;
                subsections.Add(subsection);

                var subsection1 = new GridListSubsection();
                var entries1 = new List<GridListEntry>();
                double low = (double)unitConverter.Convert(new object[] { triggerSettings.Setpoint.Low, channel, source.ReadingRate.Seconds, source.EngineeringUnitStatus, DefaultPrecision }, typeof(double), false, CultureInfo.CurrentCulture);

                entries1.Add(enableLowValue);
                entries1.Add(standardConverter.GenerateEntry(Properties.Resources.LowSetpointColon, low, unitFormat));
                subsection1.Entries = entries1;
                subsections.Add(subsection1);

                // This extra group exists only in window mode, so window mode returns four groups
                // and two-point mode returns three.
                var subsection2 = new GridListSubsection();
                var entries2 = new List<GridListEntry>();
                entries2.Add(valueConverter.GenerateEntry(Properties.Resources.FillMemoryOnFirstTriggerColon, triggerSettings.Status.FillMemoryOnFirstTrigger));
                entries2.Add(new GridListEntry(Properties.Resources.TriggerSampleCountColon, triggerSettings.Samples.ToString()));
                subsection2.Entries = entries2;
                subsections.Add(subsection2);
            }

            return subsections;
        }
    }
}
