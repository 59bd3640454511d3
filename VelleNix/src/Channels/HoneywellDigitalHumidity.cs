using System;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    /// <summary>
    /// Honeywell digital humidity sensor.
    /// </summary>
    internal class HoneywellDigitalHumidity : Channel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HoneywellDigitalHumidity"/> class.
        /// </summary>
        internal HoneywellDigitalHumidity() : base(Endianness.LittleEndian, new CalCalcTwoPoint(), Properties.CalTypeRes.SingleHumidity)
        {
            Length = 2;

            Resolution = .1;

            DisplayUnit = HumidityRH.Instance;
            SensorUnit = HumidityRH.Instance;

            AbsoluteRange = SensorRange = new Range(0, 100);
        }

        /// <summary>
        /// This method is called to translate the bytes that are read from the channel into a reading.
        /// </summary>
        /// <param name="recordBytes">
        /// The record bytes.
        /// </param>
        /// <param name="index">
        /// The index.
        /// </param>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        internal override double TranslateBytesToReading(byte[] recordBytes, int index)
        {
            var reading = (double)BitConverter.ToUInt16(recordBytes, index);
            // The raw value is offset by 16384, so 16384 reads as 0 %RH and 49150 reads as 100
            // %RH.
            reading = 100.0 * (reading - 16384) / 32766;
            return reading;
        }

        /// <summary>
        /// This method will take a reading and return the byte array containing the information to be saved to the device.
        /// </summary>
        /// <param name="inputBytes">
        /// The input bytes.
        /// </param>
        /// <param name="reading">
        /// The reading.
        /// </param>
        /// <param name="index">
        /// The index to place the data inside of the array.
        /// </param>
        /// <returns>
        /// The <see cref="byte[]"/>.
        /// </returns>
        internal override byte[] TranslateReadingToBytes(byte[] inputBytes, double reading, int index)
        {
            // The clamp to ±125 keeps the encoded value inside 16 bits: -125 encodes to about
            // -24574 and 125 to about 57341, and both fit once written as two bytes.
            if (reading > 125)
            {
                reading = 125;
            }
            else if (reading < -125)
            {
                reading = -125;
            }

            reading *= 327.66;
            var rawRead = (int)(reading + 16384);
            // The value is written little-endian, low byte first, matching the endianness given to
            // the base constructor.
            inputBytes[index] = (byte)rawRead;
            inputBytes[index + 1] = (byte)(rawRead >> 8);
            return inputBytes;
        }
    }
}
