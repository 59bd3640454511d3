/*
 * Converts a two-byte big-endian RTD count to °C and back by way of resistance. Reading maps the
 * count to ohms with count / (1048576 - count) * 10000. Writing applies the inverse and clamps the
 * result to what two bytes can hold.
 */
using VelleNix.Units;
using MTCommon;
using System;

namespace VelleNix.Channels
{
    /// <summary>
    /// Represents a RTD channel for the PRTemp 1000P.
    /// </summary>
    internal class PRTemp1000PType2RTDChannel : Channel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PRTemp1000PType2RTDChannel" /> class.
        /// </summary>
        internal PRTemp1000PType2RTDChannel()
            : base(Endianness.BigEndian, new CalCalcTwoPoint(), "Onset")
        {
            Length = 2;
            HasRTD = true;

            DisplayUnit = SensorUnit = TemperatureC.Instance;
            AbsoluteRange = new Range(-200, 850);
            SensorRange = new Range(-100, 260);
            Resolution = 0.05;
        }

        /// <inheritdoc/>
        internal override double TranslateBytesToReading(byte[] buf, int start)
        {
            int val = 0;

            val = (buf[start] << 8) + buf[start + 1];
            // Example: count 32768 gives 32768 / 1015808 * 10000 ≈ 322.58, which
            // TempOhms.ToRtdTemp then turns into a temperature.
            return TempOhms.ToRtdTemp((double)val / ((1048576 - val)) * 10000, -1);
        }

        /// <inheritdoc/>
        internal override byte[] TranslateReadingToBytes(byte[] buf, double reading, int start)
        {
            double resistance = Temperature.ToRtdResistance(reading);

            resistance = 1048576 * (resistance / (resistance + 10000));

            // Clamps to 0..65535 so the count fits the two bytes written below, because larger
            // values cannot be represented.
            if (resistance > 65535)
            {
                resistance = 65535;
            }
            if (resistance < 0)
            {
                resistance = 0;
            }

            int val = (int)Math.Round(resistance);

            buf[start] = (byte)(val >> 8);
            buf[start + 1] = (byte)(val);

            return buf;
        }
    }
}
