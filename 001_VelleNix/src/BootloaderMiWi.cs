using System;

namespace VelleNix
{
    internal class BootloaderMiWi : BootloaderRFC1000
    {
        /// <summary>
        /// The version prints as eight hex digits, so 0x1A2B gives 00001A2B.
        /// </summary>
        public override string ToString() => "MiWi " + (FirmwareInfo == null ? Loc.ReaderNotConnected : FirmwareInfo.Version.ToString("X8"));
    }
}
