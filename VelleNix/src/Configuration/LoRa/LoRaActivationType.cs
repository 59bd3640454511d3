namespace VelleNix.Configuration.LoRa
{
    /// <summary>
    /// Determines how the device profile is activated.
    /// </summary>
    internal enum LoRaActivationType
    {
        /// <summary>
        /// Over the Air Activation requires the Application EUI and Application Key to activate the profile using the sensor networks LoRaWAN server.
        /// </summary>
        OTAA,
        /// <summary>
        /// Activation by Personalization does not require any join commands and is activated by using the required keys set in the sensor profile.
        /// </summary>
        ABP
    }
}
