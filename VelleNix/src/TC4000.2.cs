using VelleNix;
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;

namespace VelleNix
{
    /// <summary>
    /// Thermocouple logger: a Dallas temperature channel with two-point calibration, then a
    /// thermocouple channel.
    /// </summary>
    class TC4000 : Device_Standard64
    {
        /// <summary> 
        /// Sets a name with the type of device. 
        /// </summary> 
        protected override void InitializeName()
        {
            Name = "TC-4000";
            Description = "Thermocouple Logger";
            DefaultID = "TC-4000";
        }
         
        /// <summary> 
        /// Sets the icon. 
        /// </summary> 
        protected override void InitializeIcon() 
        { 
            Icon = Resources._101; 
        } 
         
        /// <summary> 
        /// Defines device specific channels 
        /// </summary> 
        protected override void DefineChannels()
        {
            // Two Point Cal for First Channel
            CalCalc calcOne = new CalCalcTwoPoint();

            // First Channel
            Channel channel = new DallasTemperatureChannel((int)ModelInformation.Subtype & 0x07, Endianness.BigEndian, calcOne);
            channel.SetSensorRange(-40, 80);
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);

            // Second Channel
            channel = new Type3ThermocoupleChannel();
            channel.FCalculation = true;
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

        /// <summary> 
        /// Sets the device's calibration information 
        /// </summary> 
        /// <param name="address">the address of the calibration data</param> 
        protected override void DefineCalibration(int address)
        {
            // Both channels get the same layout in consecutive blocks: channel 1 at address,
            // channel 2 right after it. CalibrationByteLength grows by each block.
            Endianness endianness = Endianness.BigEndian;

            // Calibration Data is identical for both channels
            foreach (Channel channel in MeasurementChannels)
            {
                // Calibration:
                // Offset + (ReadingValue * Gain) = ActualValue
                channel.Calibration = new CalibrationInfo(address, ConfigParameters);
                // Adding the offset before the gain makes index 0 the offset and index 1 the gain,
                // as InitializeDefaultCalibration assumes. The gain sits at the block start and
                // the offset 2 bytes after it.
                channel.Calibration.AddParameter(new OffsetTypeA(address + 0x02, endianness));
                channel.Calibration.AddParameter(new GainTypeA(address, endianness));

                // Increment for next calibration
                address += channel.Calibration.ByteLength;

                // Increment calibration byte length
                CalibrationByteLength += channel.Calibration.ByteLength;
            }
        }

        /// <summary> 
        /// Sets the available reading rates 
        /// </summary> 
        protected override void IntializeSupportedReadingRates()
        {
            // A first channel with resolution 0.125 or coarser loads rates from index 0. A finer
            // one starts at index 1.
            if (Channels[0].Resolution >= 0.125)
            {
                //Start at zero
                LoadReadingRates(0);
            }
            else
            {
                //Start at one
                LoadReadingRates(1);
            }

        }

        /// <summary> 
        /// Sets the calibration defaults (used to reset to factory defaults) 
        /// </summary> 
        protected override void InitializeDefaultCalibration()
        {
            // Channel 1
            CalibrationInfo calInfoF = MeasurementChannels[0].Calibration;
            // Offset -0.1, gain 1: a reading of 25.0 becomes 24.9.
            calInfoF[0] = -0.1;
            calInfoF[1] = 1;

            // Channel 2
            CalibrationInfo calInfoC = MeasurementChannels[1].Calibration;
            // Only the offset differs from channel 1: 25.0 becomes 24.995.
            calInfoC[0] = -0.005;
            calInfoC[1] = 1;
        }
    }
}
