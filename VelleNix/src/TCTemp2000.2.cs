using VelleNix;
using VelleNix.Channels;
using VelleNix.Configuration;
using MTCommon.Extensions;
using VelleNix.Properties;

namespace VelleNix
{
    /// <summary>
    /// Thermocouple logger with a Dallas temperature channel at index 0 and a type 4 thermocouple
    /// channel at index 1.
    /// </summary>
    class TCTemp2000 : Device_2000Series
    {
        /// <summary>
        /// Sets a name with the type of device
        /// </summary>
        protected override void InitializeName()
        {
            Name = "TCTemp-2000";
            Description = "1000 Series Thermocouple Logger";
            DefaultID = "TCTemp-2000";
        }

        /// <summary> 
        /// Defines device specific channels 
        /// </summary>
        protected override void DefineChannels()
        {
            // Two Point Cal for First Channel
            CalCalc calcOne = new CalCalcTwoPoint();

            // First Channel
            Channel channel = new DallasTemperatureChannel(7, Endianness.LittleEndian, calcOne, true);
            // The Dallas channel above is built with a fixed 7 and little-endian bytes, not with
            // bits from the subtype.
            channel.SetSensorRange(-20, 60);
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);

            // Second Channel
            channel = new Type4ThermocoupleChannel();
            channel.FCalculation = true;
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

        /// <summary>
        /// Parses the status bytes of a reading
        /// Unused for TC model
        /// </summary>
        /// <param name="buffer">byte[] read from the device</param>
        /// <param name="readingStartIndex">start index of reading to decode</param>
        /// <param name="readingLength">length of the reading</param>
        /// <returns>a ReadingStatus value</returns>
        protected override ReadingStatus DecodeStatusBytes(byte[] buffer, int readingStartIndex, int readingLength)
        {
            // The status bytes are never inspected, so every reading is reported as OK whatever
            // the buffer holds.
            return ReadingStatus.OK;
        }
    }
}
