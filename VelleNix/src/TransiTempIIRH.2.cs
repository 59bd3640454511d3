#region Using Directives
using VelleNix.Channels;
#endregion
namespace VelleNix
{
    /// <summary>
    /// Defines the <see cref="TransiTempIIRH" />
    /// Transi-Temp® II Temperature/Humidity Data Recorder with Event Capture
    /// </summary>
    internal class TransiTempIIRH : TransiTempII
    {
        internal TransiTempIIRH(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Methods


        /// <summary>
        /// Intializes the device-specific name and description.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "TRANSI_TEMP_II_RH";
            Description = "Transi-Temp® Temperature/Humidity Data Recorder with Event Capture";
            DefaultID = "051000000xAxxxxx";
        }

        /// <summary>
        /// Defines the channel associated with this device.
        /// </summary>
        protected override void DefineChannels()
        {
            // Temperature is defined first, so humidity becomes channel 1 and its bytes follow in
            // each reading.
            base.DefineChannels();
            Channel rhC = new SensirionHumidityChannel();
            rhC.SetSensorRange(0, 95.0);
            // Adds the humidity bytes to the length set for temperature.
            ReadingByteLength += rhC.Length;
            MeasurementChannels.Add(rhC);
        }

        #endregion
    }
}
