/*
 * Builds the printable trigger part of a three-axis device's properties as four grid-list
 * subsections, in the order X, Y, Z and then the shared trigger options. Each axis subsection
 * pairs an enabled/disabled entry with that axis's high setpoint. The setpoint is converted
 * through UnitConverter for the first trigger-capable channel and labelled with one unit string
 * computed for all three axes. The last subsection lists fill-memory-on-first-trigger and the
 * sample count.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using VelleNix.Channels;
using VelleNix.Configuration;

namespace LORRIRIA.Printing.DeviceProperties
{
    /// <summary>
    /// section for three-axis trigger data of a device
    /// </summary>
    internal sealed class AxisTriggerDeviceGridListSection : StandardTriggerDeviceGridListSection
    {
        #region Section Entry Methods

        /// <summary>
        /// returns a collection of document subsections for the selected device
        /// </summary>
        /// <param name="deviceRecord">selected device record</param>
        /// <returns>collection of document subsections</returns>
        public override IEnumerable<GridListSubsection> GetSubsections(VelleNix.Device deviceRecord)
        {
            List<GridListSubsection> subsections = new List<GridListSubsection>();
            TriggerSettings triggerSettings = deviceRecord.TriggerSettings;
            // First throws InvalidOperationException when no channel reports HasTrigger, so this
            // section needs at least one; all three setpoints are converted against this one
            // channel.
            Channel channel = deviceRecord.Channels.First(trig => trig.HasTrigger);

            UnitConverter converter = new UnitConverter();
            BoolToEnabledConverter factory = new BoolToEnabledConverter();
            UnitEntryGenerator timeFactory = new UnitEntryGenerator();
            // The unit label depends only on the channel and the device's engineering-unit status,
            // so it is computed once and reused for the X, Y and Z setpoints.
            string unit = (string)UnitToPrefUnitLabelConverter.Instance.Convert(new object[] { channel, deviceRecord.EngineeringUnitStatus }, typeof(string), false, CultureInfo.CurrentCulture);

            #region X-axis Trigger Subsection

            GridListSubsection xAxisSubsection = new GridListSubsection();
            List<GridListEntry> xAxisEntries = new List<GridListEntry>();

            // The multi-value converter receives, in this order, the raw high threshold, the
            // channel, the reading interval in seconds, the engineering-unit status and the
            // inherited DefaultPrecision; its object result is unboxed to double, so any other
            // result type throws.
            double triggerSetPointXLabel = (double)converter.Convert(new object[] { triggerSettings.XAxis.High, channel, deviceRecord.ReadingRate.Seconds, deviceRecord.EngineeringUnitStatus, DefaultPrecision }, typeof(double), false, CultureInfo.CurrentCulture);
            xAxisEntries.Add(factory.GenerateEntry(LORRIRIA.Properties.Resources.EnableXAxisTriggerColon, triggerSettings.Status.IsXAxisTriggerEnabled));
            xAxisEntries.Add(timeFactory.GenerateEntry(LORRIRIA.Properties.Resources.XAxisSetpointColon, triggerSetPointXLabel, unit));
            
            xAxisSubsection.Entries = xAxisEntries;
            subsections.Add(xAxisSubsection);

            #endregion

            #region Y-axis Trigger Subsection

            // Same steps as the X axis, reading YAxis.High and the Y enable flag.
            GridListSubsection yAxisSubsection = new GridListSubsection();
            List<GridListEntry> yAxisEntries = new List<GridListEntry>();

            double triggerSetPointYLabel = (double)converter.Convert(new object[] { triggerSettings.YAxis.High, channel, deviceRecord.ReadingRate.Seconds, deviceRecord.EngineeringUnitStatus, DefaultPrecision }, typeof(double), false, CultureInfo.CurrentCulture);
            yAxisEntries.Add(factory.GenerateEntry(LORRIRIA.Properties.Resources.EnableYAxisTriggerColon, triggerSettings.Status.IsYAxisTriggerEnabled));
            yAxisEntries.Add(timeFactory.GenerateEntry(LORRIRIA.Properties.Resources.YAxisSetpointColon, triggerSetPointYLabel, unit));
            
            yAxisSubsection.Entries = yAxisEntries;
            subsections.Add(yAxisSubsection);

            #endregion

            #region Z-axis Trigger Subsection

            // The Z axis repeats the pattern with ZAxis.High and the Z enable flag.
            GridListSubsection zAxisSubsection = new GridListSubsection();
            List<GridListEntry> zAxisEntries = new List<GridListEntry>();

            double triggerSetPointZLabel = (double)converter.Convert(new object[] { triggerSettings.ZAxis.High, channel, deviceRecord.ReadingRate.Seconds, deviceRecord.EngineeringUnitStatus, DefaultPrecision }, typeof(double), false, CultureInfo.CurrentCulture);
            zAxisEntries.Add(factory.GenerateEntry(LORRIRIA.Properties.Resources.EnableZAxisTriggerColon, triggerSettings.Status.IsZAxisTriggerEnabled));
            zAxisEntries.Add(timeFactory.GenerateEntry(LORRIRIA.Properties.Resources.ZAxisSetpointColon, triggerSetPointZLabel, unit));

            zAxisSubsection.Entries = zAxisEntries;
            subsections.Add(zAxisSubsection);

            #endregion

            #region Other Trigger Entries Subsection

            GridListSubsection otherSubsection = new GridListSubsection();
            List<GridListEntry> otherEntries = new List<GridListEntry>();

            otherEntries.Add(factory.GenerateEntry(LORRIRIA.Properties.Resources.FillMemoryOnFirstTriggerColon, triggerSettings.Status.FillMemoryOnFirstTrigger));
            // The sample count is shown as plain text rather than through a converter, so no unit
            // is attached.
            otherEntries.Add(new GridListEntry(LORRIRIA.Properties.Resources.TriggerSampleCountColon, triggerSettings.Samples.ToString()));

            otherSubsection.Entries = otherEntries;
            subsections.Add(otherSubsection);

            #endregion

            return subsections;
        }

        #endregion
    }
}
