/*
 * A generic HID stream that adds only a toggle for one GPIO latch pin.
 */
namespace VelleNix.Communications
{
    internal class USBHIDStream : USBFancyHIDStreamBase
    {
        public void SetPin(bool set)
        {
            CP2110.WriteLatch(USBHandle, CP2110_DLL.PinBitmask.GPIO5_RxToggle, set);
        }
    }
}
