namespace VelleNix
{
    /// <summary>
    /// Values of the Bluetooth (SMP) link the device code shares.
    /// </summary>
    internal static class CommunicationConstants
    {
        /// <summary>
        /// Bit 0 of an SMP op code, set in every frame the device sends back (ReadResponse 1,
        /// WriteResponse 3); it heads the error texts made from a device's reply.
        /// </summary>
        internal const string DeviceToHostResponseBit = "1";
    }
}
