using VelleNix.Units;
using MTCommon;
using System;
using System.Linq;

namespace VelleNix.Channels
{
    /// <summary>
    /// Supports a type 2 thermistor input.
    /// The conversion of the reading from a byte array to double and from double to a byte aray is done by method overloads.
    /// </summary>
    internal class ThermistorTemperatureChannel : Channel
    {
        /// <summary>
        /// Steinhart-Hart constants of the BetaTherm 1K2A1 thermistor, the one fitted when a device
        /// gives no constants of its own.
        /// </summary>
        private const double A_BetaTherm_1K2A1 = 1.37332457007597e-3;
        private const double B_BetaTherm_1K2A1 = 2.77191464259809e-4;
        private const double C_BetaTherm_1K2A1 = 1.99944287471545e-7;

        /// <summary>
        /// The two low bits of the count are not used.
        /// </summary>
        internal ThermistorTemperatureChannel(Endianness endian, CalCalc calCalc)
            : this(calCalc, 0xFFFC, endian)
        {
        }

        internal ThermistorTemperatureChannel(CalCalc calCalc, ushort mask, Endianness endianness)
            : this(calCalc, A_BetaTherm_1K2A1, B_BetaTherm_1K2A1, C_BetaTherm_1K2A1, mask, endianness)
        {
        }

        /// <summary>
        /// Constant.
        /// </summary>
        protected readonly double A_Const;

        /// <summary>
        /// Constant.
        /// </summary>
        protected readonly double B_Const;

        /// <summary>
        /// Constant.
        /// </summary>
        protected readonly double C_Const;

        /// <summary>
        /// Mask for the reading.
        /// </summary>
        protected readonly ushort _readingMask;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="calCalc"></param>
        /// <param name="kelvin_A"></param>
        /// <param name="kelvin_B"></param>
        /// <param name="kelvin_C"></param>
        /// <param name="mask"></param>
        /// <param name="endianness"></param>
        protected ThermistorTemperatureChannel(CalCalc calCalc, double kelvin_A, double kelvin_B, double kelvin_C, ushort mask, Endianness endianness = Endianness.BigEndian)
            : base(endianness, calCalc, "Temperature")
        {
            A_Const = kelvin_A;
            B_Const = kelvin_B;
            C_Const = kelvin_C;
            _readingMask = mask;
            Length = 2;
            SensorUnit = DisplayUnit = TemperatureC.Instance;
            AbsoluteRange = new Range(-92, 100);
            SensorRange = new Range(-86, 35);
            Resolution = 0.1;
        }

        /// <summary>
        /// Translate the bytes we receive from the unit to the reading.
        /// </summary>
        /// <param name="data">byte array</param>
        /// <param name="index">starting index</param>
        /// <returns>reading</returns>
        internal override double TranslateBytesToReading(byte[] data, int index)
        {
            // The two bytes are assembled by hand so either byte order can be handled; the mask
            // then drops any bits the device does not use for the count.
            int indexLow = Endianness == Endianness.BigEndian ? index + 1 : index;
            int indexHigh = Endianness == Endianness.BigEndian ? index : index + 1;
            int adc = ((data[indexHigh] << 8) | data[indexLow]) & _readingMask;
            // Treats the count as a 10 kOhm divider ratio: adc 32768 gives 32768 / 32768 * 10000 =
            // 10000 ohms.
            double resistance = adc / (65536.0 - adc) * 10000;

            resistance = TempOhms.ToThermistorTemp(resistance, A_Const, B_Const, C_Const);
            // The result is clamped to plus or minus 120 C, well outside AbsoluteRange, so
            // out-of-range readings still stay finite.
            if (resistance < -120)
                resistance = -120;
            else if (resistance > 120)
                resistance = 120;

            return resistance;
        }

        /// <summary>
        /// Translate reading to bytes to send to the unit.
        /// </summary>
        /// <param name="data">byte array</param>
        /// <param name="reading">temperature</param>
        /// <param name="index">sensor index</param>
        /// <returns>translated bytes</returns>
        internal override byte[] TranslateReadingToBytes(byte[] data, double reading, int index)
        {
            int indexLow = Endianness == Endianness.BigEndian ? index + 1 : index;
            int indexHigh = Endianness == Endianness.BigEndian ? index : index + 1;

            // Clamps to the same plus or minus 120 C limits as the read path so the resistance
            // calculation stays bounded.
            if (reading < -120)
                reading = -120;
            else if (reading > 120)
                reading = 120;

            double resistance = Temperature.ToThermistorResistance(reading, A_Const, B_Const, C_Const);

            // Inverse of the read formula: 10000 ohms gives 65536 * 10000 / 20000 = 32768.
            int adc = (int)Math.Round(65536 * resistance / (10000.0 + resistance));
            // Clamped to 0..65535 so the value fits the two bytes written below before masking.
            if (adc < 0)
                adc = 0;
            else if (adc > 65535)
                adc = 65535;
            adc &= _readingMask;
            data[indexHigh] = (byte)(adc >> 8);
            data[indexLow] = (byte)(adc);

            return data;
        }
    }
}
