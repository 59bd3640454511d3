/*
 * Builds a printable grid row labelled with the password resource text. The value is the Set or
 * Not set resource string, depending on device.IsPasswordSet.
 */
using LORRIRIA.Printing;
using LORRIRIA.Properties;

namespace LORRIRIA
{
    internal sealed class PasswordDeviceEntryGenerator : IGridEntryBuilder<VelleNix.Device>
    {
        public GridListEntry GenerateEntry(VelleNix.Device device)
        {
            var gridListEntry = new GridListEntry
            {
                Name = Resources.PasswordColon
            };

            gridListEntry.Value = device.IsPasswordSet ? Resources.Set : Resources.Notset;

            return gridListEntry;
        }
    }
}
