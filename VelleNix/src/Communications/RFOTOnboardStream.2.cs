/*
 * Reports the RFOT HID device type for an onboard USB stream.
 */
namespace VelleNix.Communications
{
    internal class RFOTOnboardStream : USBOnboardStream
    {
        internal override OnBoardLogger.USBDevice DeviceType
        {
            get
            {
                return USBDevice.RFOT_HID;
            }
        }
    }
}
