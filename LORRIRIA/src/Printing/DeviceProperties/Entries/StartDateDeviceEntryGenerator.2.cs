/*
 * Produces the start-date row of a device printout by passing the whole device, not a date, to the
 * converter. A non-string result leaves the value null.
 */
using System.Globalization;
using LORRIRIA.Printing.DeviceProperties.Entries;

namespace LORRIRIA.Printing.DeviceProperties.Entries
{
    public class StartDateDeviceEntryGenerator : LORRIRIA.Printing.DeviceProperties.Entries.EntryGeneratorBase<VelleNix.Device>
    {
        public GridListEntry GenerateEntry(VelleNix.Device value)
        {
            var item = new GridListEntry { Name = LORRIRIA.Properties.Resources.StartDateColon };

            item.Value = StartDateToStringConverter.Instance.Convert(value, typeof(string), null, CultureInfo.CurrentCulture) as string;

            return item;
        }
    }
}
