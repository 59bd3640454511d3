#region Using Directives
using VelleNix.Channels;
using VelleNix.Configuration;
#endregion
namespace VelleNix
{
    /// <summary>
    /// Defines the <see cref="TransiTempRH" />
    /// Transi-Temp® Temperature/Humidity Data Recorder with Event Capture
    /// </summary>
    internal class TransiTempRH : TransiTemp
    {
        internal TransiTempRH(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Methods

        /// <summary>
        /// Shares the humidity default ID with the Transi-Temp II RH device, so the name tells the
        /// two apart.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "TRANSI_TEMP_RH";
            Description = "Transi-Temp® Temperature/Humidity Data Recorder with Event Capture";
            DefaultID = "051000000xAxxxxx";
        }
        /// <summary>
        /// Defines the channel associated with this device.
        /// </summary>
        protected override void DefineChannels()
        {
            base.DefineChannels();
            Channel rhC = new SensirionHumidityChannel();
            // This model caps humidity at 90, not the 95 used by the other humidity devices.
            rhC.SetSensorRange(0, 90.0);
            ReadingByteLength += rhC.Length;
            MeasurementChannels.Add(rhC);
        }
        #endregion
        #region Methods

        /// <summary>
        /// Defines the calibration parameters of the device.
        /// </summary>
        protected override void DefineCalibration(int startAddr)
        {
            // The base fills temperature calibration first; the humidity parameters below reuse
            // the same start address.
            base.DefineCalibration(startAddr);

            Endianness e = Endianness.BigEndian;
            //RH Calibration
            MeasurementChannels[1].Calibration = new CalibrationInfo(startAddr, ConfigParameters);
            // The offset sits two bytes after the gain, and both are read big-endian.
            MeasurementChannels[1].Calibration.AddParameter(new OffsetTypeC(startAddr + 2, e));
            MeasurementChannels[1].Calibration.AddParameter(new GainTypeC(startAddr, e));

        }

        #endregion
    }
}
