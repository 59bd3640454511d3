namespace VelleNix
{
    /// <summary>
    /// A device that can signal where it is, so that it can be found.
    /// </summary>
    public interface ILocatableDevice
    {
        /// <summary>
        /// Turns the device's locate signal on.
        /// </summary>
        void LocateOn();
    }
}
