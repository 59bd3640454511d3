/*
 * Stream class whose device type getter returns the constant USBDevice.IUSB.
 */
using VelleNix;
using h = VelleNix.Helpers.HardwareModel;
using CP2102_USB = VelleNix.CP2102_USB.CP2102_USB;

namespace VelleNix.Communications
{
    internal class USBOnboardStream : USBHIDStreamBase
    {
        internal override USBDevice DeviceType
        {
            get { return USBDevice.IUSB; }
        }
    }
}
