using VelleNix.Communications;
namespace VelleNix
{
    /// <summary>
    /// BootloaderShockR3 devices use the same boardweaver files as the BootloaderBoardW devices.
    /// This class is just wrapper to the BootloaderBoardW class.
    /// </summary>
    /// <seealso cref="VelleNix.BootloaderBoardW" />
    internal class BootloaderShockR3 : BootloaderBoardW
    {
        internal BootloaderShockR3(CommStream stream) : base(stream)
        {
        }

        /// <summary>
        /// Only the name differs; all bootloader behaviour comes from BootloaderBoardW.
        /// </summary>
        public override string ToString()
        {
            return "BootloaderShockR3";
        }
    }
}
