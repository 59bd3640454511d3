/*
 * Turns a device into a start date row by passing the whole device, not a date, to the shared
 * start date converter under the current culture.
 */
using System;
using System.Text;

namespace LORRIRIA.Printing.DeviceProperties.Entries
{
    public class StartDateDeviceEntryGenerator : IGridEntryBuilder<VelleNix.Device>
    {
        /// <summary>
        /// Generates a start date entry.
        /// </summary>
        public GridListEntry GenerateEntry(VelleNix.Device value)
        {
            // The converter result is cast with as, so a non-string result leaves Value null
            // instead of throwing.
            GridListEntry entry = new GridListEntry()
            {
                Name = LORRIRIA.Properties.Resources.StartDateColon,
                Value = StartDateToStringConverter.Instance.Convert(value, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture) as string
            };

            return entry;
        }
    }
}
