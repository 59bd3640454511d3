/*
 * Picks the concrete stream class for a device serial by asking the driver wrapper which device
 * type that serial belongs to. CP2102 bridge devices and CP2110 HID devices use separate lookups
 * and base types. Any type without its own case gets the generic stream for that family.
 */
using VelleNix.Communications.USB;

namespace VelleNix.Communications
{
    internal static class USBFactory
    {
        internal static USBStreamBase GetUSBStream(string serial)
        {
            switch (CP2102_USB.GetDeviceTypeFromSerial(serial))
            {
                case USBDevice.IFC300:
                    return new USBIFC300Stream(serial);
                case USBDevice.IFC200A:
                    return new USBFancyStream(serial);
                case USBDevice.RFC1000:
                    return new RFC1000Stream(serial);
                case USBDevice.IFC400:
                    return new IFC400Stream(serial);
                case USBDevice.IFC400_CalEdition:
                    return new IFC400Pr140ProgramEditionStream(serial);
                // All six mux variants share one class, which reads the actual channel from the
                // device when it is constructed.
                case USBDevice.MUXIFC400_1:
                case USBDevice.MUXIFC400_2:
                case USBDevice.MUXIFC400_12:
                case USBDevice.MUXIFC400_3:
                case USBDevice.MUXIFC400_4:
                case USBDevice.MUXIFC400_6:
                    return new MUXIFC400Stream(serial);
            }
            // Fallback for unrecognised or unmatched device types.
            return new USBStream(serial);
        }

        internal static USBHIDStreamBase GetUSBHIDStream(string serial)
        {
            switch (CP2110.GetDeviceTypeFromSerial(serial))
            {
                case USBDevice.IFC203:
                    return new IFC203HIDStream(serial);
                case USBDevice.IUSB:
                    return new USBOnboardStream(serial);
                case USBDevice.RFOT_HID:
                    return new RFOTOnboardStream(serial);
                case USBDevice.LoRa_HID:
                    return new LoRaModuleHIDStream(serial);
            }
            // Fallback for HID device types without a dedicated class.
            return new USBHIDStream(serial);
        }
    }
}
