/*
 * Builds the calibration part of a device's printed properties. The first subsection holds the
 * device's calibration date and, when the calibration interval setting is on, its due entry. One
 * subsection per channel follows, with the gain when the channel has more than one calibration
 * coefficient, and the offset formatted with the channel's sensor unit.
 */
using VelleNix;
using System.Collections.Generic;

namespace LORRIRIA.Printing.DeviceProperties
{
    public class CalibrationDeviceGridListSection : IGridListSection<Device>
    {
        public string Heading
        {
            get { return LORRIRIA.Properties.Resources.Calibration; }
        }

        public IEnumerable<GridListSubsection> GetSubsections(Device source)
        {
            List<GridListSubsection> subsections = new List<GridListSubsection>();

            GridListSubsection deviceCalibrationSubSection = new GridListSubsection();
            List<GridListEntry> deviceCalibrationEntries = new List<GridListEntry>();

            deviceCalibrationEntries.Add(new CalibrationDateDeviceEntryGenerator().GenerateEntry(source));

            // The due entry depends on an application setting, not on the device, so the same
            // device prints differently under different settings.
            if (Properties.Settings.Default.CalIntervalEnabled)
            {
                deviceCalibrationEntries.Add(new CalibrationDueEntryBuilder().GenerateEntry(source)); 
            }

            deviceCalibrationSubSection.Entries = deviceCalibrationEntries;

            subsections.Add(deviceCalibrationSubSection);

            // Channel numbering starts at one and is incremented after each heading is made, so
            // the first channel is headed with 1 and the second with 2.
            int channelCount = 1;

            UnitEntryGenerator floatGenerator = new UnitEntryGenerator();
            foreach (var channel in source.Channels)
            {
                GridListSubsection channelCalibrationSubsection = new GridListSubsection();
                List<GridListEntry> channelCalibrationEntries = new List<GridListEntry>();

                channelCalibrationSubsection.Heading = channel.ToHeadingFormat(channelCount++);

                // Coefficient index 1 is printed as gain and index 0 as offset; a channel with a
                // single coefficient prints only the offset.
                if (channel.Calibration.Count > 1)
                {
                    GridListEntry gainCoefficientEntry = new GridListEntry(LORRIRIA.Properties.Resources.GainColon, channel.Calibration[1].ToString());
                    channelCalibrationEntries.Add(gainCoefficientEntry);
                }

                // Calibration[0] is read without a count check, so every channel is expected to
                // hold at least one coefficient.
                GridListEntry offsetCoefficientEntry = floatGenerator.GenerateEntry(LORRIRIA.Properties.Resources.OffsetColon, channel.Calibration[0], channel.SensorUnit);
                channelCalibrationEntries.Add(offsetCoefficientEntry);

                channelCalibrationSubsection.Entries = channelCalibrationEntries;

                subsections.Add(channelCalibrationSubsection);
            }

            return subsections;
        }
    }
}
