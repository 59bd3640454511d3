/*
 * An onboard USB stream that reports RFOT_HID as its device type and otherwise relies on
 * USBOnboardStream.
 */
namespace VelleNix.Communications {
    internal class RFOTOnboardStream : USBOnboardStream {
        internal RFOTOnboardStream(string serial)
            : base(serial)
        {
        }

        internal override USBDevice DeviceType => USBDevice.RFOT_HID;
    }
}
