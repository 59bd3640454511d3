/*
 * Five clock synchronisation choices numbered 0x00 to 0x04, with None as zero and the inverse
 * start mode last.
 */
using VelleNix.Properties;
using MTCommon;

namespace VelleNix.Configuration
{
    /// <summary>
    /// 00-None
    /// 01-0-0-0-0
    /// 10-Rdy-Xfers done-0-1
    /// 11-Start-Stop-0-1
    /// </summary>
    internal enum RealTimeClockType
    {
        None = 0x00,
        SecondSynchronous = 0x01,
        ReadingSynchronous = 0x02,
        StartSynchronous = 0x03,
        StartSynchronousInverse = 0x04
    }
}
