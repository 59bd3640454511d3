/*
 * Holds two shared values: the 0xFA frame header byte and an alarm channel count of eight.
 */
namespace VelleNix.Communications.OctPro {
    internal static class Constants {
        internal static readonly byte HeaderByte = 0xFA;
        internal static readonly int AlarmChannelCount = 8;
    }
}
