/*
 * Extends the base temperature logger with a humidity channel appended after the base channels,
 * along with that channel's calibration layout and defaults. Index 1 in MeasurementChannels is
 * treated as the humidity channel, which holds when the base defines a single channel before it.
 * Each override calls its base first, except the alarm defaults.
 */
using VelleNix.Channels;
using VelleNix.Properties;

namespace VelleNix
{
    internal class RHTemp101 : Temp101
    {
        internal RHTemp101(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Protected Methods

        protected override void InitializeName()
        {
            this.Name = "RH&T";
            this.Description = "Combination Temperature and Humidity Logger with 3.7 V Lithium Battery";
            this.DefaultID = "054";
        }

        protected override void DefineChannels()
        {
            base.DefineChannels();

            Channel humidity = new HoneywellHumidityChannel();
            humidity.SetSensorRange(0, 95);
            this.ReadingByteLength += humidity.Length;
            this.MeasurementChannels.Add(humidity);
        }

        protected override void DefineCalibration(int startIndex)
        {
            base.DefineCalibration(startIndex);

            // Second channel is offset by first channel calibration bytes
            startIndex += this.MeasurementChannels[0].Calibration.ByteLength;
            this.MeasurementChannels[1].Calibration = new CalibrationInfo(startIndex, this.ConfigParameters);

            {
                // Gain sits at the first byte and offset at the next one. For example, with
                // startIndex 10 and a 2-byte first-channel calibration, gain is read at 12 and
                // offset at 13.
                OffsetTypeB parameter = new OffsetTypeB(startIndex + 1, Endianness.BigEndian);
                this.MeasurementChannels[1].Calibration.AddParameter(parameter);
            }

            {
                GainTypeB parameter = new GainTypeB(startIndex, Endianness.BigEndian);
                this.MeasurementChannels[1].Calibration.AddParameter(parameter);
            }
        }

        protected override void InitializeDefaultCalibration()
        {
            base.InitializeDefaultCalibration();

            CalibrationInfo calibrationInfo = this.MeasurementChannels[1].Calibration;
            // Runs after the base defaults, so these become the starting values of the humidity
            // calibration's entries 0 and 1.
            calibrationInfo[0] = -1.5;
            calibrationInfo[1] = .98;
        }

        protected override void InitializeDefaultAlarmSettings()
        {
            // Does not call the base, so only channel 0's alarm status is set here: disabled but
            // active.
            AlarmSettings alarmSettings = this.MeasurementChannels[0].AlarmSettings;
            alarmSettings.Status.IsEnabled = false;
            alarmSettings.Status.IsActive = true;
        }

        #endregion // Protected Methods
    }
}
