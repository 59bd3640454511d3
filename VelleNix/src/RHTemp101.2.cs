/*
 * Extends the temperature logger with a humidity channel limited to 0 to 95. The code assumes the
 * base leaves temperature at index 0, so humidity lands at index 1. Calibration for humidity sits
 * right after channel 0's calibration bytes. Its default values are applied after the base
 * defaults.
 */
using VelleNix.Channels;

namespace VelleNix
{
    internal class RHTemp101 : Temp101
    {
        protected override void InitializeName()
        {
            Name = Constant.Device.MHR_RHTEMP101;
            Description = Constant.Device.MHR_RHTEMP101_DES;
            DefaultID = "RHTEMP101";
        }

        protected override void DefineChannels()
        {
            base.DefineChannels();
            Channel rhChannel = new HoneywellHumidityChannel();
            rhChannel.SetSensorRange(0, 95);
            ReadingByteLength += rhChannel.Length;
            MeasurementChannels.Add(rhChannel);
        }

        protected override void DefineCalibration(int tempIndex)
        {
            base.DefineCalibration(tempIndex);
            // The humidity calibration starts after channel 0's block. With tempIndex 10 and a
            // 4-byte block, gain sits at 14 and offset at 15.
            tempIndex += MeasurementChannels[0].Calibration.ByteLength;
            MeasurementChannels[1].Calibration = new CalibrationInfo(tempIndex, ConfigParameters);
            MeasurementChannels[1].Calibration.AddParameter(new OffsetTypeB(tempIndex + 1, Endianness.BigEndian));
            MeasurementChannels[1].Calibration.AddParameter(new GainTypeB(tempIndex, Endianness.BigEndian));
        }

        protected override void InitializeDefaultCalibration()
        {
            base.InitializeDefaultCalibration();

            CalibrationInfo cal = MeasurementChannels[1].Calibration;
            cal[0] = -1.5;
            cal[1] = 0.98;
        }

        /// <summary>
        /// The base is not called here. Only channel 0 gets alarm defaults: disabled but active.
        /// </summary>
        protected override void InitializeDefaultAlarmSettings()
        {
            AlarmSettings defaults = MeasurementChannels[0].AlarmSettings;
            defaults.Status.IsEnabled = false;
            defaults.Status.IsActive = true;
        }
    }
}
