namespace VelleNix.Communications
{
    /// <summary>
    /// Represents the method that will handle the LoggerConnectionChanged event in the Force DLL.
    /// </summary>
    /// <param name="device">The device whose connection status has changed.</param>
    internal delegate void LoggerConnectionChangedEventHandler(Device device);
}
