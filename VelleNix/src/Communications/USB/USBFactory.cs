/*
 * Chooses the stream class for a device from the type decoded from its serial number, with one
 * switch for CP2102 serial bridges and another for CP2110 HID devices. Unrecognised types fall
 * back to the generic USBStream or USBHIDStream.
 */
namespace VelleNix.Communications.USB
{
    /// <summary>
    /// Factory class for getting regular USB streams.
    /// </summary>
    internal static class USBFactory
    {
        internal static USBStreamBase GetUSBStream(string serialNumber)
        {
            switch (CP2102_USB.GetDeviceTypeFromSerial(serialNumber))
            {
                case USBDevice.IFC300:
                    return new USBIFC300Stream(serialNumber);

                // This stream reads a location digit from the fifth serial character and fixes the
                // baud rate at 125000.
                case USBDevice.IFC400_CalEdition:
                    return new IFC400Pr140ProgramEditionStream(serialNumber);

                case USBDevice.IFC400:
                    return new IFC400Stream(serialNumber);

                case USBDevice.RFC1000:
                    return new RFC1000Stream(serialNumber);

                default:
                    return new USBStream(serialNumber);
            }
        }

        internal static USBHIDStreamBase GetUSBHIDStream(string serialNumber)
        {
            switch (CP2110.GetDeviceTypeFromSerial(serialNumber))
            {
                case USBDevice.IUSB: // IUSB should go to Onboard
                    return new USBOnboardStream(serialNumber);
                default:
                    return new USBHIDStream(serialNumber);
            }
        }
    }
}
