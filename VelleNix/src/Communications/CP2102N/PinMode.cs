/*
 * Implicit values OpenDrain 0 and PushPull 1; default(PinMode) is OpenDrain.
 */
namespace VelleNix.Communications.CP2102N
{
    internal enum PinMode
    {
        OpenDrain,
        PushPull
    }
}
