using VelleNix.Properties;
using VelleNix.Units;
using MTCommon;
using System;
using System.Linq;
using System.Text;

namespace VelleNix.Channels
{
    /// <summary>
    /// Supports a type 4 pressure in a 'level' style water level sensor.
    /// The conversion of the reading from a byte array to double and from double to a byte aray is done by method overloads.
    /// </summary>
    internal class Type4LevelChannel : Series1000Type4PressureChannel
    {
        /// <summary>
        /// Constructor for level channel.
        /// </summary>
        /// <param name="subtype"></param>
        internal Type4LevelChannel(int subtype) : base(subtype, "Level")
        {
            //translate from the PSI sensor to inches of water
            TranslatePressureSubtype(subtype);
            // Level is always shown in inches of water.
            SensorUnit = DisplayUnit = WaterInches.Instance; //never show in psi since ref val is somewhat arbitrary
            // TranslateLevelRange throws NotSupportedException for a ReferenceRange not listed, so
            // an unknown subtype fails here.
            double refVal = TranslateLevelRange(ReferenceRange);
            Range tempRange = default(Range);
            tempRange.Maximum = 2 * refVal;
            SensorRange = new Range(0, refVal);
            // A reference value of 100 allows readings down to minus the full level and uses the
            // table resolution; other reference values allow only 4 percent below zero.
            if (ReferenceValue == 100)
            {
                tempRange.Minimum = -1 * refVal;
                Resolution = TranslateLevelResolution(ReferenceRange); 
            }
            else
            {
                tempRange.Minimum = -0.04 * refVal;
                // Example: ReferenceValue 75 gives 75 / 10000 * 2097152 = 15728.64 counts.
                double calibrationDatapoint = (ReferenceValue / 10000.0) * 2097152; //Midpoint of resistance value = 125% full scale
                Resolution = CalculateResolution(refVal, calibrationDatapoint); 
            }
            AbsoluteRange = tempRange;
        }

        /// <summary>
        /// Translate the level range to the proper resolution.
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        protected double TranslateLevelResolution(double range)
        {
            // Both lookups round the range to an integer first, so 99.6 is treated as 100.
            switch ((int)Math.Round(range))
            {
                case 1:
                    return .002;
                case 2:
                    return .005;
                case 5:
                    return .01;
                case 15:
                    return .02;
                case 30:
                    return .05;
                case 50:
                    return .1;
                case 100:
                case 150:
                    return .2;
                case 200:
                case 300:
                    return .5;
                case 500:
                    return 1;
                case 1000:
                    return 2;
                case 2000:
                    return 4; //rounded
                case 3000:
                    return 6;
                case 5000:
                    return 12;
                // Unlisted ranges fall back to a resolution of 1.
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Translate the range to reference value.
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        protected double TranslateLevelRange(double range)
        {
            // Maps the range to the full-scale level in inches, 24 per unit of range; for example
            // 50 gives 1200.
            switch ((int)Math.Round(range))
            {
                case 1:
                    return 24.0;
                case 2:
                    return 48.0;
                case 5:
                    return 120.0;
                case 15:
                    return 360.0;
                case 30:
                    return 720.0;
                case 50:
                    return 1200;
                case 60:
                    return 1440;
                case 100:
                    return 1200*2;
                case 150:
                    return 1200*3;
                case 200:
                    return 1200*4;
                case 300:
                    return 1200*6;
                case 500:
                    return 1200*10;
                case 1000:
                    return 1200*20;
                case 2000:
                    return 1200*40;
                case 3000:
                    return 1200*60;
                case 5000:
                    return 1200*100;
                default:
                    throw new NotSupportedException(ExceptionsRes.RangeNotSupported);
            }
        }

        internal override double TranslateBytesToReading(byte[] data, int index)
        {
            // The base class yields the pressure; it is then converted from water PSI to inches.
            double psi = base.TranslateBytesToReading(data, index);
            return WaterPSI.Instance.Convert(psi, WaterInches.Instance);
        }

        internal override byte[] TranslateReadingToBytes(byte[] data, double reading, int index)
        {
            // Inches are converted back to PSI so the base class scaling, which works in PSI,
            // still applies.
            reading = WaterInches.Instance.Convert(reading, WaterPSI.Instance); //convert back to PSI for the rest of the calculation
            return base.TranslateReadingToBytes(data, reading, index);
        }
    }

    /// <summary>
    /// Supports a type 4 pressure.
    /// The conversion of the reading from a byte array to double and from double to a byte aray is done by method overloads. 
    /// </summary>
    internal abstract class Type4PressureChannel : PressureChannel
    {
        private int _max;

        /// <summary>
        /// Constructor that sets the range, hasRTD, unit range
        /// </summary>
        /// <param name="subtype"></param>
        /// <param name="endianness"></param>
        /// <param name="calCalc"></param>
        internal Type4PressureChannel(int subtype, Endianness endianness, CalCalc calCalc, string name)
            : base(subtype, endianness, calCalc, name)
        {
            Length = 2;
            int refVal = (int)ReferenceValue;
            // The full-scale count depends on the reference value; unlisted values throw, so
            // ReferenceValue must be set before this constructor body runs.
            switch (refVal)
            {
                case 8:
                    _max = 0x1000000; //16,777,216
                    break;
                case 15:
                case 16:
                case 20:
                    _max = 0x0800000; //8,388,608
                    break;
                case 50:
                    _max = 0x0400000; //4,194,304
                    break;
                case 75:
                case 83:
                case 100:
                case 150:
                    _max = 0x0200000; //2,097,152                
                    break;
                default:
                    throw new NotSupportedException(ExceptionsRes.RangeNotSupported);
            }
            // Only reference value 150 limits the negative side to 4 percent of the range; all
            // others allow minus the full range.
            double minimum = (refVal == 150) ? -0.04 * ReferenceRange : -ReferenceRange;
            AbsoluteRange = new Range(minimum, 2 * ReferenceRange);
            SensorRange = new Range(0, ReferenceRange);
            double calibrationDatapoint = (ReferenceValue / 10000.0) * 2097152; //Midpoint of resistance value = 125% full scale
            Resolution = CalculateResolution(ReferenceRange, calibrationDatapoint);
        }


        /// <summary>
        /// Translate the bytes we receive from the unit to the reading.
        /// </summary>
        /// <param name="data">byte array</param>
        /// <param name="index">starting index</param>
        /// <returns>reading</returns>
        internal override double TranslateBytesToReading(byte[] data, int index)
        {
            int adc;
            byte[] resultBytes = new byte[2];
            Array.Copy(data, index, resultBytes, 0, 2);
            if (Endianness == Endianness.LittleEndian)
            {
                Array.Reverse(resultBytes);
            }
            adc = (resultBytes[0] << 8) + resultBytes[1];
            // Counts above 43690 (two thirds of 65536) are taken as negative, giving an asymmetric
            // span from -21845 to 43690.
            if (adc > 43690)
            {
                adc -= 65536;
            }
            // Example with _max 2097152, ReferenceValue 75, range 15: count 10486 gives 10486 /
            // 2097152 * 133.33 * 15 = about 10 psi.
            return (((double)adc) / _max) * (10.0 / (ReferenceValue / 1000)) * (ReferenceRange);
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
            // Clamping to AbsoluteRange, and the count to 43690, keeps the count inside the span that reads back correctly.
            if (reading < AbsoluteRange.Minimum)
                reading = AbsoluteRange.Minimum;
            if (reading > AbsoluteRange.Maximum)
                reading = AbsoluteRange.Maximum;

            Int32 adc = (int)(_max * (reading / ReferenceRange / (10.0 / (ReferenceValue / 1000))));
            if (adc > 43690)
                adc = 43690;
            byte[] resultBytes = new byte[2];
            // Bytes are built little-endian and reversed for big-endian devices, the mirror of the
            // read path.
            resultBytes[0] = (byte)(adc);
            resultBytes[1] = (byte)(adc >> 8);
            if (Endianness == Endianness.BigEndian)
            {
                Array.Reverse(resultBytes);
            }

            Array.Copy(resultBytes, 0, data, index, 2);

            return data;
        }
    }

    /// <summary>
    /// Supports a type 4 UltraShock pressure.
    /// The conversion of the reading from a byte array to double and from double to a byte aray is done by method overloads.
    /// </summary>
    internal class UltraShockType4PressureChannel : Type4PressureChannel
    {
        internal UltraShockType4PressureChannel(int subtype)
            : base(subtype, Endianness.BigEndian, new CalCalcTwoPoint(), "Pressure")
        {
        }

        /// <summary>
        /// Translate the pressure subtype.
        /// </summary>
        /// <param name="subtype"></param>
        protected override void TranslatePressureSubtype(int subtype)
        {
            VelleNix.Units.Unit psiType;
            // Bit 0 of the subtype picks absolute (0) or gauge (1) units.
            if ((subtype & 0x1) == 0)
            {
                SensorUnit = DisplayUnit = psiType = PSIA.Instance;
            }
            else
            {
                SensorUnit = DisplayUnit = psiType = PSIG.Instance;
            }

            // The remaining bits pick the range; any unlisted value falls back to range 1 with
            // reference value 15.
            switch (subtype >> 1)
            {
                case 0:
                    ReferenceRange = 15;
                    ReferenceValue = 75.0;
                    break;
                case 1:
                    ReferenceRange = 30;
                    ReferenceValue = 75.0;
                    break;
                case 2:
                    ReferenceRange = 100;
                    // 100 / 1.2 is about 83.33, which the base constructor truncates to 83 when
                    // choosing the full-scale count.
                    ReferenceValue = 100.0 / 1.2;  //max adc is 2097152, midpoint = 1048576 * 0.1024 = 107.37 for a range of 100psi
                    break;
                default:
                    ReferenceRange = 1;
                    ReferenceValue = 15.0;
                    break;
            }
        }
    }
}
