/*
 * Builds the general section of a device printout as a single untitled subsection. Some rows are
 * always listed: identity fields, start date, time zone, the MTDateDeviceEntryGenerator entry,
 * reading interval and status. Other rows appear only when the device allows them: stop date,
 * battery level, wraparound, thermocouple type, trigger edge and password. Those depend on feature
 * flags or on a known thermocouple type. Rows appear in the order they are added.
 */
using System.Collections.Generic;
using MTCommon.Extensions;
using LORRIRIA.Printing.DeviceProperties.Entries;

namespace LORRIRIA.Printing.DeviceProperties
{
    public class GeneralDeviceGridListSection : IGridListSection<VelleNix.Device>
    {
        public string Heading
        {
            get { return LORRIRIA.Properties.Resources.General; }
        }

        public IEnumerable<GridListSubsection> GetSubsections(VelleNix.Device source)
        {
            var subsection = new GridListSubsection();
            var entries = new List<GridListEntry>();

            entries.Add(new GridListEntry(LORRIRIA.Properties.Resources.NameColon, source.FullName));
            entries.Add(new GridListEntry(LORRIRIA.Properties.Resources.DescriptionColon, source.Description));
            entries.Add(new GridListEntry(LORRIRIA.Properties.Resources.SerialColon, source.SerialNumber));
            entries.Add(new GridListEntry(LORRIRIA.Properties.Resources.RevisionColon, source.ModelRevision.ToString()));
            entries.Add(new GridListEntry(LORRIRIA.Properties.Resources.DeviceIDColon, source.ID));
            entries.Add(new StartDateDeviceEntryGenerator().GenerateEntry(source));
            if (source.Features.HasStopDate) { entries.Add(new StopDateDeviceEntryGenerator().GenerateEntry(source.StopDate)); }
            entries.Add(new GridListEntry(LORRIRIA.Properties.Resources.TimeZoneLastStartedColon, source.TimeZone));
            entries.Add(new MTDateDeviceEntryGenerator().GenerateEntry(source));
            // Battery life is printed with a percent sign appended, so a value of 85 shows as 85%.
            if (source.Features.HasPowerStatus) { entries.Add(new GridListEntry(LORRIRIA.Properties.Resources.BatteryLevelColon, $"{source.PowerStatus.BatteryLife}%")); }
            entries.Add(new GridListEntry(LORRIRIA.Properties.Resources.ReadingIntervalColon, source.ReadingRate.ToString()));
            if (source.Features.HasWraparound) { entries.Add(new Entries.WraparoundDeviceEntryGenerator().GenerateEntry(source)); }
            // An Unknown thermocouple type leaves out the row. Any other type prints its
            // description text from GetDescription.
            if (source.ThermocoupleType != VelleNix.ThermocoupleType.Unknown) { entries.Add(new GridListEntry(LORRIRIA.Properties.Resources.ThermocoupleTypeColon, source.ThermocoupleType.GetDescription())); }
            if (source.Features.HasTriggerEdge) { entries.Add(new GridListEntry(LORRIRIA.Properties.Resources.TriggerEdgeColon, source.StatusFlags.TriggerEdge.GetDescription())); }
            if (source.Features.HasPassword) { entries.Add(new PasswordDeviceEntryGenerator().GenerateEntry(source)); }
            // Status is always the last row and comes after every optional entry.
            entries.Add(new GridListEntry(LORRIRIA.Properties.Resources.StatusColon, source.Status));
            

            subsection.Entries = entries;

            // Only one subsection is returned, so unlike the alarm and calibration sections this
            // one has no per-channel breakdown.
            return new[] { subsection };
        }

    }
}
