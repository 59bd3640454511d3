/*
 * Converts two-byte thermistor counts to degrees Celsius and back using the Steinhart-Hart
 * coefficients below. The read path turns counts into a resistance and applies the equation. The
 * write path inverts the equation by solving its cubic in ln R.
 */
using System;

namespace VelleNix
{
    /// <summary>
    /// Channel that converts thermistor values into temperature values.
    /// </summary>
    internal class ThermistorTemperatureChannel : Channel
    {
        /* Equation (pg 10/19)
         * https://www.mouser.com/ds/2/427/ntcle100e3-278244.pdf
         * 
         * Steinhart-Hart: 1/T = a + bM + c(M)^3
         * M = ln(R) where R is the resistance.
         */
        private const double A_BetaTherm_1K2A1 = 1.37332457007597e-3;
        private const double B_BetaTherm_1K2A1 = 2.77191464259809e-4;
        private const double C_BetaTherm_1K2A1 = 1.99944287471545e-7;

        /// <summary>
        /// ThermistorTemperatureChannel constructor.
        /// </summary>
        internal ThermistorTemperatureChannel(Endianness endian, CalCalc calCalc) : base(endian, calCalc)
        {
            Description = "Temperature";
            Length = 2; /* Size of reading in bytes */
            SensorUnit = DisplayUnit = TemperatureC.Instance;
            AbsoluteRange = new Range(-92.0, 60.0);
            SensorRange = new Range(-86.0, 35.0);
            Resolution = 0.1;
        }

        #region Implementation of IChannel

        internal override double TranslateBytesToReading(byte[] abytReadingBytes, int Offset)
        {
            // The two low bits are masked off on read and again on write.
            int value = ((abytReadingBytes[Offset + 0] << 8) + abytReadingBytes[Offset + 1]) & 0xFFFC;
            // The count is treated as a divider against 10000 ohms. For example, count 32768 gives
            // 32768/32768 × 10000 = 10000 ohms.
            double ohms = ((double)value) / (65536 - value) * 10000;
            // Resistances of 1 ohm or less use 0 in place of the logarithm.
            if(ohms <= 1) ohms = 0;
            else ohms = Math.Log(ohms);

            double reading = 1 / (A_BetaTherm_1K2A1 + B_BetaTherm_1K2A1 * ohms + C_BetaTherm_1K2A1 * Math.Pow(ohms,3)) - 273.15;

            // The result is clamped to -120..120 °C, the same limits the write path applies.
            if (reading < -120.0) reading = -120.0;
            else if (reading > 120.0) reading = 120.0;
            return reading;
        }
        internal override byte[] TranslateReadingToBytes(byte[] abytReadingBytes, double value, int Offset)
        {
            if(value < -120) value = -120;
            else if(value > 120) value = 120;
            value += 273.15;
            // Solves C·M³ + B·M + (A - 1/T) = 0 with Cardano's formula. p is the constant term
            // divided by C, and q serves as the linear coefficient.
            double p = (A_BetaTherm_1K2A1 - (1.0 / value)) / C_BetaTherm_1K2A1;
            double q = 1386.3435048088454;
            double preInt = -p / 2 + Math.Sqrt(Math.Pow(p, 2) / 4 + Math.Pow(q, 3) / 27);
            double preRem = -p / 2 - Math.Sqrt(Math.Pow(p, 2) / 4 + Math.Pow(q, 3) / 27);

            // Real cube roots of both Cardano terms, taken with sign preserved, sum to M = ln R.
            // e^M is then the resistance.
            double preExp = Math.Pow(Math.E, Math.Sign(preInt) * Math.Pow(Math.Abs(preInt), 1.0 / 3) + Math.Sign(preRem) * Math.Pow(Math.Abs(preRem), 1.0 / 3));
            // Inverts the divider: count = 65536 × R / (10000 + R). For example, 10000 ohms gives
            // 32768.
            int response = (int) Math.Round(65536 * preExp / (10000 + preExp));
            if (response < 0) response = 0;
            else if (response > 65535) response = 65535;
            response = response & 0xFFFC;
            abytReadingBytes[Offset + 0] = (byte)((response >> 8) & 0xFF);
            abytReadingBytes[Offset + 1] = (byte)(response & 0xFF);
            return abytReadingBytes;
        }
        #endregion
    }
}
