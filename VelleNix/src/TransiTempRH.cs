/*
 * Extends TransiTemp with a humidity channel (sensor range 0 to 90) and gives that channel its own
 * offset and gain calibration after the base calibration is defined.
 */
using VelleNix.Channels;
using MTCommon.Extensions;

namespace VelleNix
{
    /// <summary>
    /// TransiTempRH.
    /// </summary>
    internal class TransiTempRH : TransiTemp
    {
        internal TransiTempRH(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Override Methods

        /// <summary>
        /// Initializes the device name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "Transi" + y + "RH";
            Description = "Transi" + y + " Temperature and Humidity " + ButtonLogger;
            DefaultID = "Generic " + Name;
        }

        protected override void DefineChannels()
        {
            // The base call comes first, so the humidity channel lands at index 1, which
            // DefineCalibration below depends on.
            base.DefineChannels();

            var channel = new SensirionHumidityChannel();
            channel.SetSensorRange(0, 90);
            this.ReadingByteLength += channel.Length;
            this.MeasurementChannels.Add(channel);
        }

        protected override void DefineCalibration(int calIndex)
        {
            base.DefineCalibration(calIndex);

            var endianness = Endianness.BigEndian; 

            // Index 1 relies on DefineChannels having placed humidity second. The offset parameter
            // uses calIndex + 2 and the gain uses calIndex, both big-endian.
            MeasurementChannels[1].Calibration = new CalibrationInfo(calIndex, ConfigParameters);
            MeasurementChannels[1].Calibration.AddParameter(new OffsetTypeC(calIndex + 2, endianness));
            MeasurementChannels[1].Calibration.AddParameter(new GainTypeC(calIndex, endianness));
        }

        #endregion
    }
}
