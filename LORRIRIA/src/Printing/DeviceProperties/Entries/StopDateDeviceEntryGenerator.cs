/*
 * Turns a stop date into a labelled print row formatted through the shared date converter under
 * the current culture. Unlike the start date builder, it takes the date value itself instead of
 * the device.
 */
using System;
using System.Text;

namespace LORRIRIA.Printing.DeviceProperties.Entries
{
    public class StopDateDeviceEntryGenerator : IGridEntryBuilder<DateTime>
    {
        /// <summary>
        /// Generates a stop date entry.
        /// </summary>
        public GridListEntry GenerateEntry(DateTime value)
        {
            GridListEntry entry = new GridListEntry()
            {
                Name = LORRIRIA.Properties.Resources.LastSetStopDate,
                Value = MTDateToValueConverter.Instance.Convert(value, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture) as string
            };
            return entry;
        }
    }
}
