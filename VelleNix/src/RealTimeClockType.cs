namespace VelleNix
{
    /// <summary>
    /// The way to start a device.
    /// </summary>
    internal enum RealTimeClockType
    {
        /// <summary>
        /// None is 0, which is also the default value of this enum.
        /// </summary>
        None = 0,
        SecondSynchronous,
        ReadingSynchronous,
        StartSynchronous,
        StartSynchronousInverse
    }
}
