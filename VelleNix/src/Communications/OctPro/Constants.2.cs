/*
 * Holds two fixed protocol values: the HeaderByte and an alarm channel count of eight.
 */
namespace VelleNix.Communications.OctPro
{
    internal static class Constants
    {
        internal static readonly byte HeaderByte = 0xFA;
        internal static readonly int AlarmChannelCount = 8;
    }
}
