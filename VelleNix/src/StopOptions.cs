namespace VelleNix
{
    /// <summary>
    /// How <see cref="Device.StopRealtime(StopOptions)"/> ends the real-time readings.
    /// </summary>
    public enum StopOptions
    {
        /// <summary>
        /// The device stops the way its <see cref="Device.StopRealtime()"/> does.
        /// </summary>
        None,

        /// <summary>
        /// Only the readings here end; the logger is not reset or otherwise told.
        /// </summary>
        WithoutReset,
    }
}
