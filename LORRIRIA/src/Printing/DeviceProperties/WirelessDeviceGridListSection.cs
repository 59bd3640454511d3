/*
 * Prints a single wireless channel row for a device. The device must be a Device_2000Series whose
 * WirelessStatus is a MiWiBoardWWirelessStatusConfigParameter.
 */
using VelleNix;
using System.Collections.Generic;
using VelleNix.Configuration;

namespace LORRIRIA.Printing.DeviceProperties
{
    public class WirelessDeviceGridListSection : IGridListSection<Device>
    {
        public string Heading => Properties.Resources.Wireless;

        public IEnumerable<GridListSubsection> GetSubsections(Device source)
        {
            var sub = new GridListSubsection();
            // If either as-cast yields null, reading Channel throws NullReferenceException.
            var gridValue = new GridListEntry(Properties.Resources.WirelessChannelColon, ((source as Device_2000Series).WirelessStatus as MiWiBoardWWirelessStatusConfigParameter).Channel.ToString());
            sub.Entries = new[] { gridValue };
            return new[] { sub };
        }
    }
}
