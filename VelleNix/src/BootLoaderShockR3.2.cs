/*
 * Inherits BootloaderBoardW behaviour unchanged except for the string ToString returns.
 */
namespace VelleNix
{
    internal class BootloaderShockR3 : BootloaderBoardW
    {
        public override string ToString()
        {
            return h.A(379490346);
        }
    }
}
