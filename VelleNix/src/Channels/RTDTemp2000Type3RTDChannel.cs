/*
 * Converts little-endian RTD counts of two or three bytes into resistance with a linear scale,
 * count / 2^(8·Length) * ReferenceRange + ReferenceValue. When the channel reports temperature,
 * the resistance is then converted to °C through TempOhms. Writing runs the same path in reverse:
 * °C back to ohms, then ohms to a clamped count. The convertToTemp flag set at construction
 * decides both the units and whether the conversion step runs, so reading and writing stay
 * symmetric.
 */
using VelleNix.Units;
using MTCommon;
using System;

namespace VelleNix.Channels
{
    /// <summary>
    /// Represents a RTD channel for the TempRH2000 and the Temp1000.
    /// </summary>
    internal class RTDTemp2000Type3RTDChannel : Channel
    {
        /// <summary>
        /// True when readings are reported in °C. When false, readings stay in ohms, while
        /// DisplayUnit is still °C.
        /// </summary>
        private bool convertToTemp;

        /// <summary>
        /// Initializes a new instance of the <see cref="RTDTemp2000Type3RTDChannel"/> class.
        /// </summary>
        /// <param name="length"></param>
        /// <param name="cal"></param>
        /// <param name="referenceRange"></param>
        /// <param name="referenceValue"></param>
        /// <param name="rtdTemp"></param>
        /// <param name="minTempOhms"></param>
        /// <param name="maxTempOhms"></param>
        private RTDTemp2000Type3RTDChannel(int length, CalCalc cal, double referenceRange, double referenceValue, bool rtdTemp, double minTempOhms, double maxTempOhms)
            : base(Endianness.LittleEndian, cal, "Onset")
        {
            HasRTD = true;
            this.convertToTemp = rtdTemp;
            ReferenceRange = referenceRange;
            ReferenceValue = referenceValue;

            // Only two- and three-byte counts are decoded, since the translate switches below have
            // no other case.
            if (length < 2 || length > 3)
            {
                throw new ArgumentOutOfRangeException("length");
            }

            Length = length;

            if (rtdTemp)
            {
                SensorUnit = DisplayUnit = TemperatureC.Instance;
                // The ohm limits are converted to °C so that both ranges are in the temperature
                // unit.
                Range range = new Range(TempOhms.Instance.Convert(minTempOhms, TemperatureC.Instance), TempOhms.Instance.Convert(maxTempOhms, TemperatureC.Instance));
                SensorRange = range;
                AbsoluteRange = range;
                Resolution = 0.01;
            }
            else
            {
                SensorUnit = TempOhms.Instance;
                DisplayUnit = TemperatureC.Instance;
                Range range = new Range(minTempOhms, maxTempOhms);
                SensorRange = range;
                AbsoluteRange = range;
                Resolution = 0.0005;
            }
        }

        /// <inheritdoc/>
        internal override double TranslateBytesToReading(byte[] buf, int start)
        {
            int val = 0;
            double reading = 0;

            switch (Length)
            {
                case 2:
                    val = (buf[start + 1] << 8) + (buf[start]);
                    // These two counts mark underrange and yield a fixed 100 instead of a scaled
                    // value, before any temperature conversion.
                    if (val == 1 || val == ushort.MaxValue - 3) // underrange 
                    {
                        reading = 100;
                    }
                    else
                    {
                        // Example with ReferenceRange 65 and ReferenceValue 80: count 32768 gives
                        // 0.5 * 65 + 80 = 112.5.
                        reading = val / 65536.0 * ReferenceRange + ReferenceValue;
                    }
                    break;
                case 3:
                    val = (buf[start + 2] << 16) + (buf[start + 1] << 8) + (buf[start]);
                    if (val == 1 || val == 0xFFFFFF - 3) // underrange
                    {
                        reading = 100;
                    }
                    else
                    {
                        reading = val / 16777216.0 * ReferenceRange + ReferenceValue;
                    }
                    break;
            }

            if (convertToTemp)
            {
                reading = TempOhms.ToRtdTemp(reading, -1);
            }
            return reading;
        }

        /// <inheritdoc/>
        internal override byte[] TranslateReadingToBytes(byte[] buf, double reading, int start)
        {

            // Temperature readings are turned back into ohms first, so the scaling below always
            // works on resistance.
            if (convertToTemp)
            {
                reading = TemperatureC.Instance.Convert(reading, TempOhms.Instance);
            }

            // Negative inputs are floored at zero before the offset is subtracted.
            if (reading < 0)
            {
                reading = 0;
            }

            int val = 0;

            switch (Length)
            {
                case 2:
                    // This is the inverse of the read scaling: 112.5 with range 65 and value 80
                    // gives 65536 * 32.5 / 65 = 32768.
                    reading = (65536.0 * ((reading - ReferenceValue) / ReferenceRange));

                    if (reading > 65535)
                    {
                        reading = 65535;
                    }
                    else if (reading < 0)
                    {
                        reading = 0;
                    }

                    val = (int)Math.Round(reading);

                    // Writes the low byte first, matching the little-endian decode.
                    buf[start] = (byte)(val);
                    buf[start + 1] = (byte)(val >> 8);
                    break;

                case 3:

                    reading = 16777216.0 * ((reading - ReferenceValue) / ReferenceRange);

                    if (reading > 11534337)
                    {
                        reading = 10747904;
                    }

                    if (reading < 0)
                    {
                        reading = 0;
                    }

                    val = (int)Math.Round(reading);

                    // Writes the three bytes from low to high, matching the read order in
                    // TranslateBytesToReading.
                    buf[start] = (byte)(val);
                    buf[start + 1] = (byte)(val >> 8);
                    buf[start + 2] = (byte)(val >> 16);
                    break;
            }
            return buf;
        }
    }
}
