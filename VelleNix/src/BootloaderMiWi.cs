/*
 * Keeps the RFC1000 bootloader behaviour and only labels the board MiWi with its hex firmware
 * version.
 */
using System;
using VelleNix.Communications;

namespace VelleNix
{
    internal class BootloaderMiWi : BootloaderRFC1000
    {
        internal BootloaderMiWi(CommStream stream) : base(stream)
        {
        }

        public override string ToString() => "MiWi " + (FirmwareInfo == null ? Loc.ReaderNotConnected : FirmwareInfo.Version.ToString("X8"));
    }
}
