/*
 * Builds the calibration section of a device printout. It starts with one untitled subsection
 * holding the calibration date, plus the due date when the calibration interval setting is on. It
 * then adds one numbered subsection per channel that lists gain and offset.
 */
using System.Collections.Generic;
using LORRIRIA.Printing.DeviceProperties.Entries;

namespace LORRIRIA.Printing.DeviceProperties
{
    public class CalibrationDeviceGridListSection : IGridListSection<VelleNix.Device>
    {
        public string Heading
        {
            get { return LORRIRIA.Properties.Resources.Calibration; }
        }

        public IEnumerable<GridListSubsection> GetSubsections(VelleNix.Device source)
        {
            var sections = new List<GridListSubsection>();
            
            #region Cal Entries

            var section = new GridListSubsection();

            var calEntries = new List<GridListEntry>();

            calEntries.Add(new CalibrationDateDeviceEntryGenerator().GenerateEntry(source));
            if (LORRIRIA.Properties.Settings.Default.CalIntervalEnabled)
            {
                calEntries.Add(new CalDueDateDeviceEntryGenerator().GenerateEntry(source));
            }

            section.Entries = calEntries;

            sections.Add(section);

            #endregion

            #region Offset Gain Entries

            var counter = 1;
            var calGenerator = new CalibrationValueEntryGenerator();
            foreach (var channel in source.Channels)
            {
                var calSection = new GridListSubsection();
                var calEntry = new List<GridListEntry>();;

                calSection.Heading = channel.ToHeadingFormat(counter++);

                // Gain is read from index 1 of the channel's calibration values, and only when
                // more than one value exists. It is printed before the offset.
                if (channel.Calibration.Count > 1)
                {
                    var calGainEntry = new GridListEntry(LORRIRIA.Properties.Resources.GainColon, channel.Calibration[1].ToString());
                    calEntry.Add(calGainEntry);
                }
                // Offset comes from index 0 and is formatted with the channel's sensor unit by the
                // generator. Gain, by contrast, uses the plain ToString result.
                var calOffsetEntry = calGenerator.GenerateEntry(LORRIRIA.Properties.Resources.OffsetColon, channel.Calibration[0], channel.SensorUnit);
                calEntry.Add(calOffsetEntry);

                calSection.Entries = calEntry;

                sections.Add(calSection);
            }

            #endregion

            return sections;
        }
    }
}
