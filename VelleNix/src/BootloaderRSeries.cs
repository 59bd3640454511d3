using VelleNix.Communications;

namespace VelleNix
{
    /// <summary>
    /// Bootloader of the Board R devices: the PR1000 loader commands and image layout.
    /// </summary>
    internal class BootloaderRSeries : BootloaderPR1000
    {
        internal BootloaderRSeries(CommStream stream) : base(stream)
        {
        }

        public override string ToString()
        {
            return "BootloaderRSeries";
        }
    }
}
