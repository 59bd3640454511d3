/*
 * Reuses the Type 3 RTD channel and, when ext is true, sets the resolution to 0.001.
 */
namespace VelleNix.Channels
{
    internal class HighResolutionType3RTDChannel : RTDTemp2000Type3RTDChannel
    {
        internal HighResolutionType3RTDChannel(bool ext) : base(ext)
        {
            if (ext)
            {
                Resolution = .001;
            }
        }
    }
}
