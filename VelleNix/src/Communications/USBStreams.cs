namespace VelleNix.Communications
{
    /// <summary>
    /// Stream of the IFC300 docking station (a CP2102 serial bridge with LEDs).
    /// </summary>
    internal class USBIFC300Stream : AdvUSBStream
    {
        internal USBIFC300Stream(string serial)
            : base(serial, USBDevice.IFC300.ToString())
        {
        }
    }

    /// <summary>
    /// Stream of the IFC400 docking station (a CP2102 serial bridge with LEDs).
    /// </summary>
    internal class IFC400Stream : AdvUSBStream
    {
        internal IFC400Stream(string serial)
            : this(serial, USBDevice.IFC400.ToString())
        {
        }

        internal IFC400Stream(string serial, string deviceName)
            : base(serial, deviceName)
        {
        }
    }

    /// <summary>
    /// Stream of the IFC203 docking station (a CP2110 HID bridge with LEDs).
    /// </summary>
    internal class IFC203HIDStream : USBFancyHIDStreamBase
    {
        internal IFC203HIDStream(string serial)
            : base(serial, USBDevice.IFC203.ToString())
        {
        }
    }
}

namespace VelleNix.Communications.USB
{
    /// <summary>
    /// Stream of a plain CP2102 USB interface cable.
    /// </summary>
    internal class USBStream : USBStreamBase
    {
        internal USBStream(string serial)
            : base(serial, USBDevice.IFC200.ToString(), new eBaudRates[0])
        {
        }

        /// <summary>
        /// Puts the rate a search tries on the open port, as the docking stations do (the port opens
        /// at the first rate of all, 600 baud).
        /// </summary>
        protected override void SetBaudRate()
        {
            CP2102_USB.SetBaudRate(USBHandle, BaudRate);
        }
    }
}
