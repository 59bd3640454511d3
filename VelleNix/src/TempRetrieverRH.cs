using System;
using VelleNix.Channels;

namespace VelleNix
{
    internal class TempRetrieverRH : TempRetriever
    {
        #region Methods (3) 

        // Protected Methods (3) 

        /// <summary>
        /// Initializes the device's name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "TEMPRetrieverRH";
            Description = "Humidity and Temperature Logger";
            DefaultID = "0000481F";
        }

        /// <summary>
        /// Defines the device's channel.
        /// </summary>
        protected override void DefineChannels()
        {
            // The base call runs first, so temperature stays at index 0 and humidity becomes index
            // 1.
            base.DefineChannels();
            Channel channel = new SensirionHumidityChannel();
            channel.SetSensorRange(0, 95);

            // Added to the temperature length, so one reading holds both channels' bytes.
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

        /// <summary>
        /// Defines the device's default calibration bytes.  It may be overwritten later
        /// depending on the settings.
        /// </summary>
        /// <param name="address">Start address for calibration bytes</param>
        protected override void DefineCalibration(Int32 address)
        {
            // The base is not called, so every channel's calibration block is laid out here.
            const Endianness End = Endianness.BigEndian;

            // Reset so the sum counts only the blocks defined in this loop.
            CalibrationByteLength = 0;
            foreach (Channel channel in MeasurementChannels)
            {
                channel.Calibration = new CalibrationInfo(address, ConfigParameters);
                channel.Calibration.AddParameter(new OffsetTypeCxFF(address + 2, End));
                channel.Calibration.AddParameter(new GainTypeCxFF(address, End));
                CalibrationByteLength += channel.Calibration.ByteLength;
                // Each channel gets its own consecutive block. If a block were 4 bytes,
                // temperature would use address to address+3 and humidity would start at
                // address+4.
                address += channel.Calibration.ByteLength;
            }
        }

        #endregion Methods 
    }
}
