using VelleNix.Configuration;

namespace VelleNix
{
    /// <summary>
    /// A pressure device whose linearisation coefficients can be read and written.
    /// </summary>
    internal interface IPressureLinearisationDevice
    {
        /// <summary>
        /// Gets the linearisation coefficients held in the device settings.
        /// </summary>
        Pressure140LinearisationConfigParameter.LinearisationCoefficients LinearisationCoefficients { get; }

        /// <summary>
        /// Writes the linearisation coefficients to the device.
        /// </summary>
        void WriteLinearisationCoefficients(bool reset);

        /// <summary>
        /// Takes a reading for calibration.
        /// </summary>
        Device.ReadingValue GetCalibrationReading();
    }
}
