/*
 * Builds the engineering unit section of a device printout. It first prints whether engineering
 * units are enabled. It then prints the unit taken from the first channel that has engineering
 * units. That unit appears either as a single default placeholder or as four rows: unit,
 * description, gain and offset.
 */
using System.Collections.Generic;
using System.Linq;
using VelleNix.Channels;
using VelleNix.Units;
using LORRIRIA.Printing.DeviceProperties.Entries;

namespace LORRIRIA.Printing.DeviceProperties
{
    public class EngineeringUnitDeviceGridListSection : IGridListSection<VelleNix.Device>
    {
        public string Heading
        {
            get { return LORRIRIA.Properties.Resources.EngineeringUnit; }
        }

        public IEnumerable<GridListSubsection> GetSubsections(VelleNix.Device source)
        {
            // First throws InvalidOperationException when no channel reports engineering units.
            // This section therefore needs a device with at least one such channel.
            EngineeringUnit unit = source.Channels.First(a => a.HasEngineeringUnits).EngineeringUnit;
            var sections = new List<GridListSubsection>();

            #region Status

            var boolGen = new BoolToEnabledConverter();
            var statusEntry = boolGen.GenerateEntry(Properties.Resources.EnabledColon, source.EngineeringUnitStatus.Enabled);
            var section = new GridListSubsection() { Entries = new[] { statusEntry } };
            sections.Add(section);

            #endregion

            section = new GridListSubsection();
            var sectionEntries = new List<GridListEntry>();

            GridListEntry entry = new GridListEntry();

            entry.Name = Properties.Resources.UnitColon;

            // A missing unit, or one with a blank short description or label, counts as the
            // default and yields only the one placeholder entry.
            if (unit is null || string.IsNullOrWhiteSpace(unit.ShortDescription) || string.IsNullOrWhiteSpace(unit.Label))
            {
                entry.Value = Properties.Resources.DefaultBrackets;
                sectionEntries.Add(entry);
            }
            else
            {
                entry.Value = unit.ToString();
                sectionEntries.Add(entry);
                sectionEntries.Add(new GridListEntry(Properties.Resources.DescriptionColon, unit.Description));
                sectionEntries.Add(new GridListEntry(Properties.Resources.GainColon, unit.DisplayGain.ToString()));
                sectionEntries.Add(new GridListEntry(Properties.Resources.OffsetColon, unit.Offset.ToString()));
            }

            section.Entries = sectionEntries;
            sections.Add(section);

            return sections;
        }
    }
}
