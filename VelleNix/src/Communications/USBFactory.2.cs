/*
 * Picks the stream class for a connected device. It asks the CP2102 or CP2110 driver for the
 * device type behind a serial and returns the matching wrapper. Any type not listed falls back to
 * a generic stream.
 */
namespace VelleNix.Communications
{
    internal static class USBFactory
    {
        #region USB Device streams
        
        /// <summary>
        /// Bridged serial devices. The serial must be one the CP2102 driver can resolve to a
        /// USBDevice value.
        /// </summary>
        internal static USBStreamBase GetUSBStream(string serial)
        {
            USBDevice type = CP2102_USB.GetDeviceTypeFromSerial(serial);
            
            switch (type)
            {
                // All these IFC406 types are multiplexer interfaces sharing one stream class, which
                // names the model by reading the mux channel.
                case USBDevice.IFC406_0:
                case USBDevice.IFC406_1:
                case USBDevice.IFC406_2:
                case USBDevice.IFC406_3:
                case USBDevice.IFC406_4:
                case USBDevice.IFC406_5:
                    return new VelleNix.Communications.USB.MUXIFC400Stream(serial);
                
                case USBDevice.IFC200A:
                    return new USBFancyStream(serial);

                case USBDevice.IFC300:
                    return new USBIFC300Stream(serial);

                case USBDevice.RFC1000:
                    return new RFC1000Stream(serial);

                case USBDevice.IFC400_CalEdition:
                    return new VelleNix.Communications.USB.IFC400Pr140ProgramEditionStream(serial);

                case USBDevice.IFC400:
                    return new IFC400Stream(serial);

                // Unrecognised CP2102 types get the plain USB stream rather than an error.
                default:
                    return new VelleNix.Communications.USB.USBStream(serial);
            }
        }

        #endregion USB Device streams

        #region IF Device streams

        /// <summary>
        /// HID counterpart that resolves the serial through the CP2110 driver instead.
        /// </summary>
        internal static USBHIDStreamBase GetUSBHIDStream(string serial)
        {
            USBDevice type = CP2110.GetDeviceTypeFromSerial(serial);

            switch (type)
            {
                case USBDevice.IUSB:
                    return new USBOnboardStream(serial);
                case USBDevice.RFOT_HID:
                    return new RFOTOnboardStream(serial);
                case USBDevice.LoRa_HID:
                    return new LoRaModuleHIDStream(serial);
                case USBDevice.IFC203:
                    return new IFC203HIDStream(serial);
                // Unrecognised HID types get the generic HID stream.
                default:
                    return new USBHIDStream(serial);
            }
        }

        #endregion
    }
}
