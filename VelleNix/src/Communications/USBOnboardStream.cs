/*
 * Wraps a USB HID stream for one serial and fixes its device type to IUSB.
 */
namespace VelleNix.Communications
{
    internal class USBOnboardStream : USBHIDStreamBase
    {
        /// <summary>
        /// The base receives the same IUSB value as text alongside the serial.
        /// </summary>
        internal USBOnboardStream(string serial)
            : base(serial, USBDevice.IUSB.ToString())
        {
        }

        #region Properties

        internal override USBDevice DeviceType => USBDevice.IUSB;

        #endregion
    }
}
