namespace VelleNix
{
    /// <summary>
    /// A wireless device that reports its received signal strength.
    /// </summary>
    public interface IRSSIDevice
    {
        /// <summary>
        /// Gets the received signal strength.
        /// </summary>
        byte RSSI { get; }
    }
}
