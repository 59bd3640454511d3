/*
 * Inherits BootloaderPR1000 behaviour unchanged except for the string ToString returns.
 */
namespace VelleNix
{
    internal class BootloaderBTempLcd : BootloaderPR1000
    {
        public override string ToString()
        {
            return h.A(379490458);
        }
    }
}
