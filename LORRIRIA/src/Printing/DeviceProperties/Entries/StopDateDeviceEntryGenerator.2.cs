/*
 * Produces the last-set stop date row of a device printout from a DateTime, formatted by the date
 * converter under the current culture. A non-string result leaves the value null.
 */
using System.Globalization;
using LORRIRIA.Printing.DeviceProperties.Entries;

namespace LORRIRIA.Printing.DeviceProperties.Entries
{
    public class StopDateDeviceEntryGenerator : LORRIRIA.Printing.DeviceProperties.Entries.EntryGeneratorBase<System.DateTime>
    {
        public GridListEntry GenerateEntry(System.DateTime value)
        {
            var item = new GridListEntry { Name = LORRIRIA.Properties.Resources.LastSetStopDate };
            
            item.Value = MTDateToValueConverter.Instance.Convert(value, typeof(string), null, CultureInfo.CurrentCulture) as string;

            return item;
        }
    }
}
