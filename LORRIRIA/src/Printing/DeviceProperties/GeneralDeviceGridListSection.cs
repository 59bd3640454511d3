/*
 * Builds the general section of a device's printed property sheet as a single subsection of
 * labelled rows. Identity rows, start date, time zone, the device row, reading interval and status
 * are always added. Stop date, battery level, wraparound, thermocouple type, trigger edge and
 * password rows appear only when the device's features or configuration call for them. Rows are
 * added in the order of the calls below.
 */
using VelleNix;
using MTCommon.Extensions;
using LORRIRIA.Printing.DeviceProperties;
using LORRIRIA.Printing.DeviceProperties.Entries;
using LORRIRIA.Properties;
using System;
using System.Collections.Generic;

namespace LORRIRIA.Printing.DeviceProperties
{
    public class GeneralDeviceGridListSection : IGridListSection<Device>
    {
        /// <summary>
        /// General
        /// </summary>
        public string Heading
        {
            get { return Resources.General; }
        }

        /// <summary>
        /// Generates general subsection for devices
        /// </summary>
        public IEnumerable<GridListSubsection> GetSubsections(Device source)
        {
            GridListSubsection subsection = new GridListSubsection();
            List<GridListEntry> entries = new List<GridListEntry>();
            entries.Add(new GridListEntry(LORRIRIA.Properties.Resources.NameColon, source.FullName));
            entries.Add(new GridListEntry(LORRIRIA.Properties.Resources.DescriptionColon, source.Description));
            entries.Add(new GridListEntry(LORRIRIA.Properties.Resources.SerialColon, source.SerialNumber));
            entries.Add(new GridListEntry(LORRIRIA.Properties.Resources.RevisionColon, source.ModelRevision.ToString()));
            entries.Add(new GridListEntry(LORRIRIA.Properties.Resources.DeviceIDColon, source.ID));
            entries.Add(new StartDateDeviceEntryGenerator().GenerateEntry(source));
            
            // The stop date is passed as a DateTime because its generator takes the date, not the
            // device.
            if (source.Features.HasStopDate)
            {
                entries.Add(new StopDateDeviceEntryGenerator().GenerateEntry(source.StopDate));
            }

            entries.Add(new GridListEntry(LORRIRIA.Properties.Resources.TimeZoneLastStartedColon, source.TimeZone));
            entries.Add(new DeviceGridEntryBuilder().GenerateEntry(source));

            

            if (source.Features.HasPowerStatus)
            {
                // A percent sign is appended to the battery life, so a value of 85 shows as 85%.
                entries.Add(new GridListEntry(LORRIRIA.Properties.Resources.BatteryLevelColon, string.Format("{0}%", source.PowerStatus.BatteryLife)));
            }

            entries.Add(new GridListEntry(LORRIRIA.Properties.Resources.ReadingIntervalColon, source.ReadingRate.ToString()));

            if (source.Features.HasWraparound)
            {
                entries.Add(new WraparoundEntryBuilder().GenerateEntry(source));
            }

            // This row depends on the configured thermocouple type, not on a feature flag. None
            // suppresses the row, and any other value prints its description text.
            if (source.ThermocoupleType != VelleNix.Configuration.ThermocoupleTypes.None)
            {
                entries.Add(new GridListEntry(Resources.ThermocoupleTypeColon, source.ThermocoupleType.GetDescription()));
            }

            if (source.Features.HasTriggerEdge)
            {
                entries.Add(new GridListEntry(Resources.TriggerEdgeColon, source.StatusFlags.TriggerEdge.GetDescription()));
            }

            if (source.Features.HasPassword)
            {
                entries.Add(new PasswordDeviceEntryGenerator().GenerateEntry(source));
            }

            // Status is always the last row, whichever optional rows were added above it.
            entries.Add(new GridListEntry(Resources.StatusColon, source.Status));
           
            subsection.Entries = entries;

            // Exactly one subsection is returned, wrapped in an array.
            return new GridListSubsection[] { subsection };
        }
    }
}
