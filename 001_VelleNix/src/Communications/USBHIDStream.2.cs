using VelleNix.Communications.NET;

namespace VelleNix.Communications
{
    class USBHIDStream : USBFancyHIDStreamBase
    {
        #region Public

        public void SetPin(bool active)
        {
            // Passes the caller's active flag straight to the GPIO5 latch with no inversion.
            CP2110.WriteLatch(USBHandle, CP2110_DLL.PinBitmask.GPIO5_RxToggle, active);
        }

        #endregion
    }
}
