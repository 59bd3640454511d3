namespace VelleNix
{
    /// <summary>
    /// A wireless device that a computer claims for itself.
    /// </summary>
    public interface IWirelessDevice
    {
        /// <summary>
        /// Gets whether this computer has claimed the device.
        /// </summary>
        bool IsMine { get; }
    }
}
