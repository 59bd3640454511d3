/*
 * Generic CP2110 HID stream that the factory returns for unrecognised HID types; it adds one GPIO
 * latch write.
 */
namespace VelleNix.Communications
{
    class USBHIDStream : USBFancyHIDStreamBase
    {
        internal USBHIDStream(string serial)
            : base(serial, USBDevice.IFC203.ToString())
        {
        }

        #region Public

        public void SetPin(bool active)
        {
            CP2110.WriteLatch(USBHandle, CP2110_DLL.PinBitmask.GPIO5_RxToggle, active);
        }

        #endregion
    }
}
