namespace VelleNix.Definitions
{
    /// <summary>
    /// Represents a Challenger CO2 device.
    /// </summary>
    internal interface ICO2
    {
        /// <summary>
        /// Triggers the CO2 channel to check against and calibrate to 400ppm
        /// </summary>
        void TriggerFreshAirCalibration();

        /// <summary>
        /// Triggers the CO2 channel to check against and calibrate to 0ppm
        /// </summary>
        void TriggerNitrogenCalibration();
    }
}
