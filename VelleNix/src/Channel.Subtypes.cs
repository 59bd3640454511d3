/*
 * Holds the byte codecs for each kind of logger channel. Each class fixes its size, units, ranges
 * and resolution in its constructor. It then overrides a pair of methods: one turns raw record
 * bytes at an offset into a reading, the other turns a reading back into bytes. The shock, bridge
 * and pressure classes pick their scale from a subtype code. The humidity channels depend on a
 * Temperature property that callers set before translating. The RTD channels convert through
 * TempOhms.ToTemp and Temperature.ToResistance. Write methods that do not throw return the
 * caller's array rather than a new one.
 */
using System;
using VelleNix.Resources;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace VelleNix
{
    #region Shock

    /// <summary>
    /// Shock channel whose two bytes hold an offset-binary count: 32768 means zero, so the sign
    /// comes from subtracting that midpoint rather than from a sign bit. The subtype picks
    /// sensitivity and ranges, and the derived shock classes reuse those tables and change only the
    /// byte format.
    /// </summary>
    internal class UnsignedShockChannel : Channel
    {
        #region Constructor

        /// <summary>
        /// Any subtype outside 0 to 10 throws ArgumentException, so no channel is built with unset
        /// scaling. The translate methods divide by ReferenceValue, so it acts as the per-count
        /// sensitivity of the chosen subtype.
        /// </summary>
        internal UnsignedShockChannel(Int32 subtype, Endianness endian, CalCalc calCalc)
            : base(endian, calCalc, subtype)
        {
            // Length is 2 for every subtype here, and the derived shock classes inherit that size
            // unless they change it.
            Length = 2;
            SensorUnit = DisplayUnit = Gravities.Instance;

            switch (subtype)
            {
                // Subtypes 0 and 7 carry identical values; subtypes 1 and 9 differ only in that 9
                // widens SensorRange to plus or minus 120.
                case 0:
                    ReferenceRange = 50;
                    ReferenceValue = 0.0076;
                    AbsoluteRange = new Range(-75, 75);
                    SensorRange = new Range(-50, 50);
                    Resolution = 0.05;
                    break;
                case 1:
                    ReferenceRange = 100;
                    ReferenceValue = 0.0036;
                    AbsoluteRange = new Range(-125, 125);
                    SensorRange = new Range(-100, 100);
                    Resolution = 0.1;
                    break;
                case 2:
                    ReferenceRange = 5;
                    ReferenceValue = 0.05;
                    AbsoluteRange = new Range(-5, 5);
                    SensorRange = new Range(-0.25, 0.25);
                    Resolution = 0.01;
                    break;
                case 3:
                    ReferenceRange = 25;
                    ReferenceValue = 0.0152;
                    AbsoluteRange = new Range(-37.5, 37.5);
                    SensorRange = new Range(-25, 25);
                    Resolution = 0.02;
                    break;
                case 4:
                    ReferenceRange = 5;
                    ReferenceValue = 0.05272727272727273;
                    AbsoluteRange = new Range(-7.5, 7.5);
                    SensorRange = new Range(-5, 5);
                    Resolution = 0.01;
                    break;
                case 5:
                    ReferenceRange = 18;
                    ReferenceValue = 0.017272727272727273;
                    AbsoluteRange = new Range(-20, 20);
                    SensorRange = new Range(-18, 18);
                    Resolution = 0.02;
                    break;
                case 6:
                    ReferenceRange = 35;
                    ReferenceValue = 0.011;
                    AbsoluteRange = new Range(-37.5, 37.5);
                    SensorRange = new Range(-35, 35);
                    Resolution = 0.025;
                    break;
                case 7:
                    ReferenceRange = 50;
                    ReferenceValue = 0.0076;
                    AbsoluteRange = new Range(-75, 75);
                    SensorRange = new Range(-50, 50);
                    Resolution = 0.05;
                    break;
                case 8:
                    ReferenceRange = 70;
                    ReferenceValue = 0.0054;
                    AbsoluteRange = new Range(-75, 75);
                    SensorRange = new Range(-70, 70);
                    Resolution = 0.05;
                    break;
                case 9:
                    ReferenceRange = 100;
                    ReferenceValue = 0.0036;
                    AbsoluteRange = new Range(-125, 125);
                    SensorRange = new Range(-120, 120);
                    Resolution = 0.1;
                    break;
                case 10:
                    ReferenceRange = 250;
                    ReferenceValue = 0.0016;
                    AbsoluteRange = new Range(-275, 275);
                    SensorRange = new Range(-250, 250);
                    Resolution = 0.2;
                    break;
                default:
                    throw new ArgumentException(Translations.InvalidChannelSubtype, "subtype");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Decodes as (raw - 32768) / 65536 / ReferenceValue. For subtype 0 (ReferenceValue
        /// 0.0076), raw 0x9000 = 36864 gives 4096 / 65536 = 0.0625, and dividing by 0.0076 gives
        /// about 8.22; raw 0x8000 reads as exactly zero.
        /// </summary>
        internal override Double TranslateBytesToReading(Byte[] abytReadingBytes, Int32 Offset)
        {
            Int32 iValue = 0;
            // The pair is copied so that reversing it for little-endian data leaves the caller's
            // buffer untouched; after the optional reversal, index 0 is always the high byte.
            Byte[] abytValueBytes = new Byte[2];
            Array.Copy(abytReadingBytes, Offset, abytValueBytes, 0, 2);
            if (Endianness == Endianness.LittleEndian)
                Array.Reverse(abytValueBytes);

            iValue = (abytValueBytes[0] << 8) + abytValueBytes[1];
            iValue -= 32768;

            return (iValue / 65536.0) / ReferenceValue;
        }

        internal override Byte[] TranslateReadingToBytes(Byte[] abytReadingBytes, Double value, Int32 Offset)
        {
            // Inverse of the decode: 8.22 with ReferenceValue 0.0076 gives round(4094.16) + 32768
            // = 36862. Clamping to 0..65535 makes out-of-range readings saturate at the ends of
            // the offset-binary scale instead of wrapping.
            Int32 iValue = (Int32)Math.Round(value * ReferenceValue * 65536.0) + 32768;

            if (iValue < 0) iValue = 0;
            else if (iValue > UInt16.MaxValue) iValue = UInt16.MaxValue;

            // The constructor sets Length to 2, so this branch runs only if Length has been
            // changed after construction.
            if (Length == 4) //auto clear at highest level
            {
                abytReadingBytes[Offset + 2] = (Byte)0x80;      //bit mask to show we're auto resetting
                abytReadingBytes[Offset + 3] = (Byte)0x00;      //autoclear at highest level, if set to 100/250 then we'll have the same ranges
            }

            // Written in the byte order given by the Endianness setting, matching the decode above.
            abytReadingBytes[Offset] = (Byte)((iValue >> 8) & 0xFF);
            abytReadingBytes[Offset + 1] = (Byte)(iValue & 0xFF);
            // The pair was written high byte first, so reversing it in place yields low byte first
            // for little-endian channels.
            if (Endianness == Endianness.LittleEndian)
                Array.Reverse(abytReadingBytes, Offset, 2);
            return abytReadingBytes;
        }

        #endregion
    }

    /// <summary>
    /// Shock channel using two's-complement counts instead of offset binary, with an optional
    /// second 16-bit word in a four-byte layout. Both words are combined with the first byte as the
    /// high byte.
    /// </summary>
    internal class SignedShockChannel : UnsignedShockChannel
    {
        #region Constructor

        internal SignedShockChannel(Int32 subtype, Endianness endian, CalCalc calCalc)
            : base(subtype, endian, calCalc)
        {

        }
        #endregion

        #region Methods

        internal override Double TranslateBytesToReading(Byte[] abytReadingBytes, Int32 Offset)
        {
            // Values of 32768 and above fold to negative, so 0xFF00 = 65280 becomes -256.
            Int32 lowVal = (abytReadingBytes[Offset] << 8) + abytReadingBytes[Offset + 1];

            if (lowVal >= 32768)
                lowVal -= 65536;

            // With four bytes the second word replaces the first only when its magnitude is
            // strictly larger. The result is whichever word lies further from zero, and on equal
            // magnitudes the first word is kept.
            if (Length == 4)
            {
                Int32 highVal = (abytReadingBytes[Offset + 2] << 8) + abytReadingBytes[Offset + 3];

                if (highVal >= 32768)
                    highVal -= 65536;

                if (Math.Abs(highVal) > Math.Abs(lowVal))
                    lowVal = highVal;
            }

            // Example: -256 counts with ReferenceValue 0.0076 decode to -256 / 65536 / 0.0076,
            // about -0.514.
            return (lowVal / 65536.0) / ReferenceValue;
        }

        internal override Byte[] TranslateReadingToBytes(Byte[] abytReadingBytes, Double value, Int32 Offset)
        {
            // No midpoint is added. The count is clamped to -32768..32767, and the masks below
            // write it as a two's-complement pair, so -256 becomes bytes 0xFF 0x00.
            Int32 iValue = (Int32)Math.Round(value * ReferenceValue * 65536.0);

            if (iValue < Int16.MinValue) iValue = Int16.MinValue;
            else if (iValue > Int16.MaxValue) iValue = Int16.MaxValue;

            // Zeroing the second word makes it decode as 0, so it never wins the magnitude
            // comparison in the read.
            if (Length == 4) //auto clear at highest level
            {
                abytReadingBytes[Offset + 2] = (Byte)0x00;      //bit mask to show we're not autoclearing
                abytReadingBytes[Offset + 3] = (Byte)0x00;      //not autoclearing, disable high range cause garbage values are read sometimes
            }

            abytReadingBytes[Offset] = (Byte)((iValue >> 8) & 0xFF);
            abytReadingBytes[Offset + 1] = (Byte)(iValue & 0xFF);
            return abytReadingBytes;
        }

        #endregion
    }

    /// <summary>
    /// Shock channel for a non-negative magnitude: the ranges keep the subtype's maximum but start
    /// at zero. The two bytes are a plain unsigned count with no midpoint, and no calibration
    /// calculator is passed to the base.
    /// </summary>
    internal class VectorSumShockChannel : UnsignedShockChannel
    {
        #region Constructor

        internal VectorSumShockChannel(Int32 subtype, Endianness endian)
            : base(subtype, endian, null)
        {
            AbsoluteRange = new Range(0, AbsoluteRange.Maximum);
            SensorRange = new Range(0, SensorRange.Maximum);
        }

        #endregion

        #region Methods

        internal override Double TranslateBytesToReading(Byte[] abytReadingBytes, Int32 Offset)
        {
            // The first byte is the high byte. Raw 0x1000 = 4096 gives 4096 / 65536 = 0.0625,
            // divided by ReferenceValue.
            Int32 iValue = (abytReadingBytes[Offset] << 8) + abytReadingBytes[Offset + 1];

            return (iValue / 65536.0) / ReferenceValue;
        }

        internal override Byte[] TranslateReadingToBytes(Byte[] abytReadingBytes, Double value, Int32 Offset)
        {
            // Clamping to 0..65535 means negative readings are written as zero.
            Int32 iValue = (Int32)Math.Round(value * ReferenceValue * 65536.0);

            if (iValue < 0) iValue = 0;
            else if (iValue > UInt16.MaxValue) iValue = UInt16.MaxValue;

            abytReadingBytes[Offset] = (Byte)((iValue >> 8) & 0xFF);
            abytReadingBytes[Offset + 1] = (Byte)(iValue & 0xFF);
            return abytReadingBytes;
        }

        #endregion
    }

    /// <summary>
    /// Shock channel whose reading is computed from three axis values held on the instance instead
    /// of from record bytes. Callers must set the value, offset and gain of every axis before
    /// decoding; the byte arguments are ignored, and writing is not supported.
    /// </summary>
    internal class CalculatedVectorSumShockChannel : UnsignedShockChannel
    {
        #region Variables

        /// <summary>
        /// The axis properties default to zero, and a zero gain makes its term divide by zero. In
        /// double arithmetic that gives infinity or NaN, not an exception.
        /// </summary>
        internal double XValue { get; set; }

        internal double XOffset { get; set; }

        internal double XGain { get; set; }

        internal double YValue { get; set; }

        internal double YOffset { get; set; }

        internal double YGain { get; set; }

        internal double ZValue { get; set; }

        internal double ZOffset { get; set; }

        internal double ZGain { get; set; }

        #endregion

        #region Constructor

        internal CalculatedVectorSumShockChannel(Int32 subtype, Endianness endian)
            : base(subtype, endian, null)
        {
            AbsoluteRange = new Range(0, AbsoluteRange.Maximum);
            SensorRange = new Range(0, SensorRange.Maximum);
        }

        #endregion

        #region Methods

        internal override double TranslateBytesToReading(byte[] abytReadingBytes, int Offset)
        {
            // Euclidean magnitude of the offset-corrected, gain-scaled axes. With values 3, 4 and
            // 0, zero offsets and unit gains, the result is sqrt(9 + 16 + 0) = 5.
            return Math.Sqrt(
                Math.Pow((XValue - this.XOffset) / this.XGain, 2) +
                Math.Pow((YValue - this.YOffset) / this.YGain, 2) +
                Math.Pow((ZValue - this.ZOffset) / this.ZGain, 2));
        }

        internal override byte[] TranslateReadingToBytes(byte[] abytReadingBytes, double value, int Offset)
        {
            // A single magnitude does not determine three separate axis values, so this direction
            // throws.
            throw new NotSupportedException();
        }

        #endregion
    }

    /// <summary>
    /// Shock channel holding an unsigned big-endian count of Length bytes, scaled by 16384 instead
    /// of the 65536 used by the other shock channels. Its ranges start at zero, as in the
    /// vector-sum channels.
    /// </summary>
    internal class SpectralIntensityShockChannel : UnsignedShockChannel
    {
        #region Constructor

        internal SpectralIntensityShockChannel(Int32 subtype, Endianness endian)
            : base(subtype, endian, null)
        {
            AbsoluteRange = new Range(0, AbsoluteRange.Maximum);
            SensorRange = new Range(0, SensorRange.Maximum);
        }

        #endregion

        #region Methods

        internal override Double TranslateBytesToReading(Byte[] abytReadingBytes, Int32 Offset)
        {
            double SpectralIntensity = 0;
            // Accumulates the bytes from first to last as base-256 digits. With Length 2, bytes
            // 0x40 0x00 give 64 * 256 = 16384, which decodes to 1 / ReferenceValue.
            for (int x = 0; x < Length; x++)
            {
                SpectralIntensity += Math.Pow(256, Length - x - 1) * abytReadingBytes[Offset + x];
            }

            return (SpectralIntensity / 16384.0) / ReferenceValue;
        }

        internal override Byte[] TranslateReadingToBytes(Byte[] abytReadingBytes, Double value, Int32 Offset)
        {
            // Applies the inverse of the decode scale, ReferenceValue and 16384, and rounds the
            // result to a whole count.
            double iValue = Math.Round(value * ReferenceValue * 16384.0);
            // Negative counts become zero, and counts above 2^32 - 1 saturate at UInt32.MaxValue.
            UInt32 iSpectralIntensity = 0;
            if (iValue < 0)
                iSpectralIntensity = 0;
            else if (iValue <= (Math.Pow(2, 32) / 2) - 1)
                iSpectralIntensity = (UInt32)(iValue);
            else if (iValue <= Math.Pow(2, 32) - 1)
                iSpectralIntensity = (UInt32)(0xFFFFFFFF80000000 | (UInt32)(iValue - ((Math.Pow(2, 32) / 2) - 1) - 1));
            else
                iSpectralIntensity = UInt32.MaxValue;

            byte b = 0;
            // Bytes go out most significant first. With Length below 4, only the low Length bytes
            // of the 32-bit value are written.
            for (int x = 0; x < Length; x++)
            {
                // x + 4 - Length maps each output position to a byte of the 32-bit value. With
                // Length 2, x = 0 takes bits 8 to 15 and x = 1 takes the low byte.
                switch (x + 4 - Length)
                {
                    case 0:
                        b = (Byte)((iSpectralIntensity >> 24) & 0xFF);
                        break;
                    case 1:
                        b = (Byte)((iSpectralIntensity >> 16) & 0xFF);
                        break;
                    case 2:
                        b = (Byte)((iSpectralIntensity >> 8) & 0xFF);
                        break;
                    case 3:
                        b = (Byte)(iSpectralIntensity & 0xFF);
                        break;
                }
                abytReadingBytes[Offset + x] = b;
            }
            return abytReadingBytes;
        }

        #endregion
    }
    #endregion

    #region Humidity

    /// <summary>
    /// Single-byte humidity channel: the raw count goes through a fixed quadratic, then the result
    /// is divided by a temperature-dependent factor. Temperature must be set before translating; at
    /// its default of 0 the factor is 1.0546.
    /// </summary>
    internal class HoneywellHumidityChannel : Channel
    {
        #region Variables

        internal double Temperature { get; set; }

        #endregion

        #region Constructor

        internal HoneywellHumidityChannel()
            : base(Endianness.BigEndian, new CalCalcTwoPoint())
        {
            Description = "Humidity";
            Length = 1;
            SensorUnit = DisplayUnit = HumidityRH.Instance;
            AbsoluteRange = SensorRange = new Range(0, 100);
            Resolution = 0.5;
        }

        #endregion

        #region Methods

        internal override double TranslateBytesToReading(byte[] abytReadingBytes, int Offset)
        {
            Int32 iValue = 0;
            Double dValue = 0;

            iValue = abytReadingBytes[Offset];
            // Example: raw 100 gives -31.714 + 75.243 - 5.367, about 38.16, before temperature
            // correction.
            dValue = -31.713977561624 + 0.752433830585 * iValue + -0.000536699084 * Math.Pow(iValue, 2);

            //Temperature correction
            return dValue / (1.0546 - 0.00216 * Temperature);
        }

        internal override byte[] TranslateReadingToBytes(byte[] abytReadingBytes, double value, Int32 Offset)
        {
            Int32 iValue = 0;

            // The write multiplies by the same temperature factor the read divides by, then maps
            // linearly so that 0 becomes count 40 and 100 becomes count 200. Example: 50 at
            // Temperature 0 gives 52.73, then 84.37 + 40, rounded to 124.
            value = (1.0546 - 0.00216 * Temperature) * value;
            iValue = (Int32)Math.Round((value / 100 * 160) + 40);

            abytReadingBytes[Offset] = (Byte)(iValue & 0xFF);
            return abytReadingBytes;
        }

        #endregion
    }

    /// <summary>
    /// Two-byte humidity channel whose low 12 bits hold the raw count; the upper four bits are
    /// masked off. Callers set Temperature, which adds a compensation term both when decoding and
    /// when solving for the count to write.
    /// </summary>
    internal class SensirionHumidityChannel : Channel
    {
        #region Variables

        internal Double Temperature { get; set; }

        #endregion

        #region Constructor

        internal SensirionHumidityChannel()
            : base(Endianness.BigEndian, new CalCalcTwoPoint())
        {
            Description = "Humidity";
            Length = 2;
            SensorUnit = DisplayUnit = HumidityRH.Instance;
            AbsoluteRange = SensorRange = new Range(0, 100);
            Resolution = 0.1;
        }

        #endregion

        #region Methods

        internal override double TranslateBytesToReading(byte[] abytReadingBytes, int Offset)
        {
            Int32 iValue = (abytReadingBytes[Offset] << 8) + abytReadingBytes[Offset + 1];
            Double iRawHumidity = iValue & 0x0FFF;

            //sensirion.com/datasheet_humidity_sensor_sht1x.pdf
            Double hValue = -2.0468 + iRawHumidity * 0.0367 + iRawHumidity * iRawHumidity * -1.5955E-6;
            // The compensation term is zero when Temperature is 25 and grows with both the
            // temperature difference and the raw count. Example: raw 0x0800 = 2048 gives -2.0468 +
            // 75.1616 - 6.692, about 66.42, with nothing added at 25.
            Double tValue = (this.Temperature - 25) * (0.01 + 8E-5 * (iValue & 0x0FFF));

            return hValue + tValue;

        }
        
        internal override byte[] TranslateReadingToBytes(byte[] abytReadingBytes, double value, Int32 Offset)
        {
            //Temperature correction
            //Combined with quadratic formula:
            //x = (-B +/- sqrt(b^2 - 4*A*C))/(2*A)

            double SOrh_C1 = -46.9762048;
            // Solves C1*S^2 + C2*S + C3 = 0 with the quadratic formula, taking the +sqrt root. The
            // target reading enters through C3 and Temperature through C2 and C3, and S is then
            // scaled by 4096 to a count.
            double SOrh_C2 = 165.888 + 0.32768 * (this.Temperature - 25);
            double SOrh_C3 = -4 + 0.01 * (this.Temperature - 25) - value;
            double SOrh = (-SOrh_C2 + Math.Sqrt(Math.Pow(SOrh_C2, 2) - 4 * SOrh_C1 * SOrh_C3)) / (2 * SOrh_C1);

            Int32 iValue = (Int32)Math.Round(4096 * SOrh);

            // Written high byte first, the same order the read combines them in.
            abytReadingBytes[Offset] = (byte)((iValue >> 8) & 0xFF);
            abytReadingBytes[Offset + 1] = (byte)(iValue & 0xFF);
            return abytReadingBytes;
        }

        #endregion
    }

    #endregion

    #region Temperatures

    #region Type 3 Thermocouple

    /// <summary>
    /// Shared setup for thermocouple channels: two bytes, a millivolt sensor unit displayed as
    /// Celsius, and HasThermocouple set. Subclasses supply the byte codec, and ThermocoupleType is
    /// only stored here.
    /// </summary>
    internal abstract class ThermocoupleChannel : Channel
    {
        #region Variables

        internal ThermocoupleTypes ThermocoupleType { get; set; }

        #endregion

        #region Constructor

        internal ThermocoupleChannel(Endianness endian, CalCalc calCalc)
            : base(endian, calCalc)
        {
            Description = "Thermocouple Temperature";
            Length = 2;
            HasThermocouple = true;
            SensorUnit = TCMillivolts.Instance;
            DisplayUnit = TemperatureC.Instance;
            AbsoluteRange = SensorRange = new Range(-75, 75);
            Resolution = 0.0005;
        }

        #endregion
    }

    /// <summary>
    /// Big-endian 16-bit two's-complement thermocouple count, scaled linearly by the constants 2500
    /// and 1048575 into the sensor unit.
    /// </summary>
    internal class Type3ThermocoupleChannel : ThermocoupleChannel
    {
        #region Constructor

        internal Type3ThermocoupleChannel()
            : base(Endianness.BigEndian, new CalCalcTwoPoint())
        {
            
        }

        #endregion

        #region Methods

        internal override double TranslateBytesToReading(byte[] abytReadingBytes, Int32 Offset)
        {
            // Bit 7 of the first byte is the sign bit, so subtracting 65536 yields the
            // two's-complement value; 0xFF00 becomes -256.
            Int32 iValue = (abytReadingBytes[Offset] << 8) + abytReadingBytes[Offset + 1];

            //mask 15 bit
            if (abytReadingBytes[Offset].BitTest(7)) 
                iValue -= 65536;

            // Example: raw 256 decodes to 2500 * 256 / 1048575, about 0.6104.
            return 2500.0 * (iValue / 1048575.0);
        }

        internal override byte[] TranslateReadingToBytes(byte[] abytReadingBytes, double value, Int32 Offset)
        {
            // Scales back by the same constants, so 0.6104 returns to about 256. The value is
            // clamped to the signed 16-bit range before rounding and is written high byte first.
            double dValue = 1048575.0 * (value / 2500.0);
            if (value < 0 && (dValue - 1) < Int16.MinValue) dValue = Int16.MinValue;
            else if (dValue > Int16.MaxValue) dValue = Int16.MaxValue;

            Int32 iValue = (Int32)Math.Round(dValue);

            abytReadingBytes[Offset] = (byte)((iValue >> 8) & 0xFF);
            abytReadingBytes[Offset + 1] = (byte)(iValue & 0xFF);
            return abytReadingBytes;
        }

        #endregion
    }

    #endregion

    #region Type 1 RTD

    /// <summary>
    /// RTD channel: the read turns the raw count into a resistance and passes it to
    /// TempOhms.ToTemp, and the write turns a temperature into resistance with
    /// Temperature.ToResistance. The constructor sets the shared fields, then calls a virtual hook
    /// for size, sensor unit, ranges and resolution, which a subclass can replace.
    /// </summary>
    internal class Type1RTDChannel : Channel
    {
        #region Constructor

        internal Type1RTDChannel()
            : base(Endianness.BigEndian, new CalCalcTwoPoint())
        {
            Description = "Temperature";
            HasRTD = true;
            DisplayUnit = TemperatureC.Instance;
            InitializeUnitRange();
        }

        /// <summary>
        /// Runs from the base constructor, so an override executes before the subclass constructor
        /// body and must not depend on anything that body sets. The Length chosen here selects the
        /// branch in both translate methods, and any size other than 2 or 3 throws
        /// NotSupportedException.
        /// </summary>
        protected virtual void InitializeUnitRange()
        {
            Length = 3;
            SensorUnit = TempOhms.Instance;
            AbsoluteRange = SensorRange = new Range(0, 5000);
            Resolution = 0.0005;
        }
        #endregion

        #region Methods

        internal override double TranslateBytesToReading(byte[] abytReadingBytes, Int32 Offset)
        {
            Int32 iValue = 0;
            Double dValue = 0;

            switch (Length)
            {
                case 2: //16bit
                    iValue = (abytReadingBytes[Offset] << 8) + abytReadingBytes[Offset + 1];

                    // Example: raw 16384 gives 16384 / 1048576 * 10000 = 156.25 before conversion
                    // to temperature.
                    dValue = ((double)iValue / (double)0x100000) * 10000;
                    break;
                case 3: //24bit
                    iValue = (abytReadingBytes[Offset] << 16) + 
                             (abytReadingBytes[Offset + 1] << 8) + 
                             abytReadingBytes[Offset + 2];

                    //mask 23bit
                    if (abytReadingBytes[Offset].BitTest(7))
                        iValue = 0; //No Sensor Attached

                    // Example: raw 0x0A0000 = 655360 gives 655360 / 16777216 * 10000 = 390.625
                    // before TempOhms.ToTemp converts it.
                    dValue = ((double)iValue / (double)0x1000000) * 10000;
                    break;
                default:
                    throw new NotSupportedException(Translations.InvalidChannelSize);
            }

            return TempOhms.ToTemp(dValue, -1);
        }

        internal override byte[] TranslateReadingToBytes(byte[] abytReadingBytes, double value, Int32 Offset)
        {
            //convert to ohms
            Double dValue = Temperature.ToResistance(value);

            switch (Length)
            {
                case 2: //16bit
                    // Inverse of the 16-bit decode, clamped to 0..65535. The casts below truncate
                    // the fraction instead of rounding it.
                    dValue = 0x100000 * (dValue / 10000);
                    if (dValue > UInt16.MaxValue) dValue = UInt16.MaxValue;
                    if (dValue < 0) dValue = 0;

                    abytReadingBytes[Offset] = (byte)(((Int32)dValue >> 8) & 0xFF);
                    abytReadingBytes[Offset + 1] = (byte)((Int32)dValue & 0xFF);
                    break;
                case 3: //24bit
                    dValue = 0x1000000 * (dValue / 10000);
                    // Capping at 8388607 keeps bit 7 of the first byte clear, so a written value
                    // is never read back as the no-sensor marker.
                    if (dValue > 8388607) dValue = 8388607;
                    if (dValue < 0) dValue = 0;

                    abytReadingBytes[Offset] = (byte)(((Int32)dValue >> 16) & 0xFF);
                    abytReadingBytes[Offset + 1] = (byte)(((Int32)dValue >> 8) & 0xFF);
                    abytReadingBytes[Offset + 2] = (byte)((Int32)dValue & 0xFF);
                    break;
                default:
                    throw new NotSupportedException(Translations.InvalidChannelSize);
            }
            return abytReadingBytes;
        }
        #endregion
    }

    /// <summary>
    /// PRTemp1000 Type 1 RTD Channel
    /// </summary>
    internal class Temp1000PType1RTDChannel : Type1RTDChannel
    {
        /// <summary>
        /// Replaces only the unit and range hook. The two-byte Length sends both translate methods
        /// down the 16-bit branch, Celsius is the sensor unit, and SensorRange is narrower than
        /// AbsoluteRange.
        /// </summary>
        internal Temp1000PType1RTDChannel() : base() { }

        protected override void InitializeUnitRange()
        {
            Length = 2;
            SensorUnit = TemperatureC.Instance;
            AbsoluteRange = new Range(-200, 850);
            SensorRange = new Range(-100, 260);
            Resolution = 0.05;
        }
    }

    #endregion

    #region Type 2 RTD

    /// <summary>
    /// RTD channel whose 24-bit count encodes a divider ratio rather than a direct fraction. The
    /// reading stays in resistance: neither direction converts to or from temperature.
    /// </summary>
    internal class Type2RTDChannel : Channel
    {
        #region Constructor

        internal Type2RTDChannel()
            : base(Endianness.BigEndian, new CalCalcTwoPoint())
        {
            Description = "Temperature";
            Length = 3;
            HasRTD = true;
            SensorUnit = TempOhms.Instance;
            DisplayUnit = TemperatureC.Instance;
            AbsoluteRange = new Range(0, 5000);
            SensorRange = new Range(0, 500);
            Resolution = 0.001;
        }

        #endregion

        #region Methods

        internal override Double TranslateBytesToReading(Byte[] abytReadingBytes, Int32 Offset)
        {
            Int32 iValue = 0;
            Double dValue = 0;

            // Big-endian 24-bit count.
            iValue = ((abytReadingBytes[Offset] << 16) + (abytReadingBytes[Offset + 1] << 8) + abytReadingBytes[Offset + 2]);

            if (abytReadingBytes[Offset].BitTest(7)) //2^23
                iValue = 0; //No Sensor Attached
            
            //Provides response in range of 0-10000
            dValue = ((double)iValue / ((double)0x1000000 - (double)iValue)) * 10000;
                        
            // Example: raw 0x400000 = 4194304 gives 4194304 / (16777216 - 4194304) * 10000, about
            // 3333.33. The denominator cannot reach zero, because any count with the top bit set
            // is replaced by zero first.
            return dValue;
        }

        internal override Byte[] TranslateReadingToBytes(Byte[] abytReadingBytes, Double value, Int32 Offset)
        {
            // Inverse ratio: 3333.33 gives 16777216 * 3333.33 / 13333.33 = 4194304. The 8388607
            // cap keeps the top bit clear, so a written value never decodes as the no-sensor case.
            value = 0x1000000 * (value / (value + 10000));
            if (value > 8388607) value = 8388607;
            if (value < 0) value = 0;

            Int32 iValue = (Int32)Math.Round(value);

            abytReadingBytes[Offset] = (byte)((iValue >> 16) & 0xFF);
            abytReadingBytes[Offset + 1] = (byte)((iValue >> 8) & 0xFF);
            abytReadingBytes[Offset + 2] = (byte)(iValue & 0xFF);

            return abytReadingBytes;
        }

        #endregion
    }

    /// <summary>
    /// PRTemp1000 Type 2 RTD Channel
    /// </summary>
    internal class PRTemp1000PType2RTDChannel : Channel
    {
        #region Constructor

        /// <summary>
        /// Two-byte form of the divider decode that, unlike Type2RTDChannel, converts resistance to
        /// temperature on read and temperature to resistance on write.
        /// </summary>
        internal PRTemp1000PType2RTDChannel()
            : base(Endianness.BigEndian, new CalCalcTwoPoint())
        {
            Description = "Temperature";
            Length = 2;
            HasRTD = true;
            SensorUnit = DisplayUnit = TemperatureC.Instance;
            AbsoluteRange = new Range(-200, 850);
            SensorRange = new Range(-100, 260);
            Resolution = 0.05;
        }

        #endregion

        #region Methods

        internal override Double TranslateBytesToReading(Byte[] abytReadingBytes, Int32 Offset)
        {
            Int32 iValue = 0;
            Double dValue = 0;

            iValue = ((abytReadingBytes[Offset] << 8) + abytReadingBytes[Offset + 1]);

            //Provides response in range of 0-10000
            dValue = ((double)iValue / ((double)0x100000 - (double)iValue)) * 10000;
            // Example: raw 0x4000 = 16384 gives 16384 / (1048576 - 16384) * 10000, about 158.73,
            // before TempOhms.ToTemp.
            return TempOhms.ToTemp(dValue, -1);
        }

        internal override Byte[] TranslateReadingToBytes(Byte[] abytReadingBytes, Double value, Int32 Offset)
        {
            //convert to ohms
            double dValue = Temperature.ToResistance(value);

            // Inverse of the divider ratio; the clamp to 0..65535 keeps the count within two
            // bytes.
            dValue = 0x100000 * (dValue / (dValue + 10000.0));
            if (dValue > UInt16.MaxValue) dValue = UInt16.MaxValue;
            if (dValue < 0) dValue = 0;

            Int32 iValue = (Int32)Math.Round(dValue);

            abytReadingBytes[Offset] = (byte)((iValue >> 8) & 0xFF);
            abytReadingBytes[Offset + 1] = (byte)(iValue & 0xFF);
            return abytReadingBytes;
        }

        #endregion
    }
    #endregion

    #endregion

    #region 2 Wire Bridge

    /// <summary>
    /// Bridge voltage channel: the subtype picks a gain whose ReferenceRange is the full-scale
    /// value of a 16-bit two's-complement count. ReferenceRange halves with each subtype step, from
    /// 1.25 down to 0.009765625.
    /// </summary>
    internal class BridgeChannel : Channel
    {
        #region Constructor

        internal BridgeChannel(Int32 subtype, Endianness endian, CalCalc calCalc)
            : base(endian, calCalc, subtype)
        {
            Length = 2;
            Description = "Bridge Output";
            SensorUnit = Volts.Instance;
            DisplayUnit = Millivolts.Instance;
            
            // The translate methods scale only by ReferenceRange, so ReferenceValue plays no part
            // in this channel's conversions.
            ReferenceValue = 0; //ReferenceRange changes with the channel's gain

            switch (subtype)
            {
                case 0: //BRIDGE-1000MV
                    this.ReferenceRange = 1.25;      //true reference range
                    AbsoluteRange = new Range(-1.2, 1.2);
                    SensorRange = new Range(-1, 1);
                    Resolution = 0.00005;
                    break;
                case 1: //BRIDGE-500MV
                    this.ReferenceRange = 0.625;     //true reference range
                    AbsoluteRange = new Range(-0.6, 0.6);
                    SensorRange = new Range(-0.5, 0.5);
                    Resolution = 0.000025;
                    break;
                case 2: //BRIDGE-250MV
                    this.ReferenceRange = 0.3125;    //true reference range
                    AbsoluteRange = new Range(-0.3, 0.3);
                    SensorRange = new Range(-0.25, 0.25);
                    Resolution = 0.00001;
                    break;
                case 3: //BRIDGE-100MV
                    this.ReferenceRange = 0.15625;   //true reference range
                    AbsoluteRange = new Range(-0.15, 0.15);
                    SensorRange = new Range(-0.1, 0.1);
                    Resolution = 0.000005;
                    break;
                case 4: //BRIDGE-50MV
                    this.ReferenceRange = 0.078125;  //true reference range
                    AbsoluteRange = new Range(-0.075, 0.075);
                    SensorRange = new Range(-0.05, 0.05);
                    Resolution = 0.0000025;
                    break;
                case 5: //BRIDGE-25MV
                    this.ReferenceRange = 0.0390625; //true reference range
                    AbsoluteRange = new Range(-0.03, 0.03);
                    SensorRange = new Range(-0.025, 0.025);
                    Resolution = 0.0000025;
                    break;
                case 6: //BRIDGE-10MV
                    this.ReferenceRange = 0.01953125; //true reference range
                    AbsoluteRange = new Range(-0.015, 0.015);
                    SensorRange = new Range(-0.01, 0.01);
                    Resolution = 0.000001;
                    break;
                case 7: //BRIDGE-5MV
                    this.ReferenceRange = 0.009765625; //true reference range
                    AbsoluteRange = new Range(-0.0075, 0.0075);
                    SensorRange = new Range(-0.005, 0.005);
                    Resolution = 0.0000005;
                    break;
                default:
                    throw new ArgumentException(Translations.InvalidChannelSubtype, "subtype");
            }
        }

        #endregion

        #region Methods

        internal override double TranslateBytesToReading(byte[] abytReadingBytes, int Offset)
        {
            var rawValue = (abytReadingBytes[Offset] << 8) + abytReadingBytes[Offset + 1];

            // Decodes as raw / 32768, minus 2 when the sign bit is set, times ReferenceRange. For
            // subtype 0, raw 0x4000 gives 0.5 * 1.25 = 0.625, and raw 0xC000 gives 1.5 - 2 = -0.5,
            // so -0.625.
            var simpleValue = (double)rawValue / 32768;

            if (abytReadingBytes[Offset].BitTest(7)) simpleValue -= 2;

            return simpleValue * ReferenceRange;
        }

        internal override byte[] TranslateReadingToBytes(byte[] abytReadingBytes, double value, Int32 Offset)
        {
            // Inverse scaling, clamped to the signed 16-bit range. The masks write negatives as
            // two's complement, so -0.625 on subtype 0 becomes -16384, bytes 0xC0 0x00.
            int iValue = (int)Math.Round(32768 * value / this.ReferenceRange);

            if (iValue < Int16.MinValue) iValue = Int16.MinValue;
            else if (iValue > Int16.MaxValue) iValue = Int16.MaxValue;

            abytReadingBytes[Offset] = (byte)((iValue >> 8) & 0xFF);
            abytReadingBytes[Offset + 1] = (byte)(iValue & 0xFF);

            return abytReadingBytes;
        }

        #endregion
    }

    #endregion

    #region Pulse

    /// <summary>
    /// Four-byte unsigned pulse counter whose byte order follows Endianness; the count is returned
    /// without scaling and no calibration calculator is passed.
    /// </summary>
    internal class PulseChannel : Channel
    {
        #region Constructor

        internal PulseChannel(Endianness endian)
            : base(endian, null)
        {
            Length = 4;
            Description = "Pulses";
            SensorUnit = DisplayUnit = Pulse.Instance;

            // 1L << 32 is 4294967296, so both ranges run from 0 to 4294967295, the full unsigned
            // 32-bit span.
            ReferenceRange = 1L << (8 * Length);
            ReferenceValue = 1;

            AbsoluteRange = SensorRange = new Range(0, ReferenceRange - 1);
            Resolution = 1;
        }

        #endregion

        #region Methods

        internal override double TranslateBytesToReading(byte[] abytReadingBytes, int Offset)
        {
            // Copying first means the reversal below leaves the caller's buffer in its original
            // order.
            Byte[] abytValueBytes = new Byte[Length];
            Array.Copy(abytReadingBytes, Offset, abytValueBytes, 0, Length);
            // After the optional reversal, index 0 is the least significant byte for either byte
            // order. Big-endian bytes 00 00 01 02 become 02 01 00 00 and sum to 2 + 256 = 258.
            if (Endianness == Endianness.BigEndian)
                Array.Reverse(abytValueBytes);

            double dPulseCount = 0;
            for (int x = 0; x < Length; x++)
            {
                dPulseCount += Math.Pow(256, x) * abytValueBytes[x];
            }
            return dPulseCount;
        }

        internal override Byte[] TranslateReadingToBytes(Byte[] abytReadingBytes, Double value, Int32 Offset)
        {
            // Clamps to 0..256^(Length - 1), which for Length 4 is 16777216, so the rounded value
            // fits in an Int32.
            if (value < 0) value = 0;
			else if (value > (Math.Pow(256, Length - 1))) value = Math.Pow(256, Length - 1);

			Int32 iValue = (Int32)Math.Round(value);

			Byte bytVal = (byte)((iValue >> 24) & 0xFF);

			// Builds a little-endian array with fixed indices 0 to 3, so Length must be at least
			// 4; it is reversed for big-endian channels before being copied out.
			Byte[] abytValueBytes = new Byte[Length];

			abytValueBytes[0] = (Byte)(iValue & 0xFF);
			abytValueBytes[1] = (Byte)((iValue >> 8) & 0xFF);
			abytValueBytes[2] = (Byte)((iValue >> 16) & 0xFF);
			abytValueBytes[3] = bytVal;

            if (Endianness == Endianness.BigEndian)
                Array.Reverse(abytValueBytes);

            // Exactly Length bytes at Offset are replaced; the rest of the record is unchanged.
            Array.Copy(abytValueBytes, 0, abytReadingBytes, Offset, Length);
            return abytReadingBytes;
        }

        #endregion
    }

    #endregion

    #region Event

    /// <summary>
    /// One-byte binary channel that uses only bit 0, so the other bits of the shared byte survive a
    /// write.
    /// </summary>
    internal class EventChannel : Channel
    {
        #region Constructor

        internal EventChannel()
            : base()
        {
            Length = 1;
            Description = "Events";
            SensorUnit = DisplayUnit = State.Instance;

            AbsoluteRange = SensorRange = new Range(0, 1);
            Resolution = 1;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The read tests bit 0 of the byte at Offset, the same bit the write below changes.
        /// </summary>
        internal override double TranslateBytesToReading(byte[] abytReadingBytes, int Offset)
        {
            if (abytReadingBytes[Offset].BitTest(0)) return 1; //State.Up
            
            return 0;  //State.Down
        }

        internal override byte[] TranslateReadingToBytes(byte[] abytReadingBytes, double value, Int32 Offset)
        {
            // Only an exact 1 sets the bit; every other value, such as 0.5 or 2, clears it.
            if (value == 1)
                abytReadingBytes[Offset] |= 0x01;
            else
                abytReadingBytes[Offset] &= 0xFE;

            return abytReadingBytes;
        }

        #endregion
    }

    /// <summary>
    /// Shares the bit-0 codec of EventChannel and differs only in Description.
    /// </summary>
    internal class StateChannel : EventChannel
    {
        #region Constructors

        internal StateChannel() : base()
        {
            Description = "State";
        }

        #endregion
    }

    #endregion

    #region RHTempRS

    /// <summary>
    /// Little-endian two-byte temperature channel that maps the raw count linearly to Celsius using
    /// fixed constants.
    /// </summary>
    internal class LTC2484InternalVPTATTemperatureChannel : Channel
    {
        #region Constructor

        internal LTC2484InternalVPTATTemperatureChannel()
            : base(Endianness.LittleEndian, new CalCalcTwoPoint())
        {
            Description = "Temperature";
            Length = 2;
            SensorUnit = DisplayUnit = TemperatureC.Instance;
            ReferenceValue = 2.5;
            AbsoluteRange = SensorRange = new Range(-60, 125);
            Resolution = 0.01;
        }

        #endregion

        #region Methods

        internal override double TranslateBytesToReading(byte[] abytReadingBytes, Int32 Offset)
        {
            // BitConverter.ToUInt16 combines the bytes in the host's byte order. Example: raw
            // 21873 gives 21873 * 78.125 / 4096 / 1.4 - 273, about 25.0.
            var value = BitConverter.ToUInt16(abytReadingBytes, Offset);
            return value * 78.125 / 4096.0 / 1.4 - 273;
        }

        internal override byte[] TranslateReadingToBytes(byte[] abytReadingBytes, double value, Int32 Offset)
        {
            // Clamps to -128..127 before scaling. 25 becomes (25 + 273) * 1.4 * 4096 / 78.125,
            // about 21873.3, which is written low byte first.
            if (value > 127) value = 127;
            if (value < -128) value = -128;

            value = (value + 273) * 1.4 * 4096.0 / 78.125;

            abytReadingBytes[Offset] = (byte)value;
            abytReadingBytes[Offset + 1] = (byte)((Int32)value >> 8);
            return abytReadingBytes;
        }

        #endregion
    }

    /// <summary>
    /// Little-endian signed 16-bit humidity channel with 8 fractional bits: the reading is the
    /// count divided by 256.
    /// </summary>
    internal class RHTemp2000SensirionHumidityChannel : Channel
    {
        #region Constructor

        internal RHTemp2000SensirionHumidityChannel()
            : base(Endianness.LittleEndian, new CalCalcTwoPoint())
        {
            Description = "Humidity";
            Length = 2;
            Resolution = 0.1;
            SensorUnit = DisplayUnit = HumidityRH.Instance;
            AbsoluteRange = SensorRange = new Range(0, 100);
        }

        #endregion

        #region Methods

        internal override double TranslateBytesToReading(byte[] abytReadingBytes, Int32 Offset)
        {
            // Example: count 0x3200 = 12800 reads as 50.0, and count -2560 reads as -10.
            var value = BitConverter.ToInt16(abytReadingBytes, Offset);
            return value / 256.0;
        }

        internal override byte[] TranslateReadingToBytes(byte[] abytReadingBytes, double value, Int32 Offset)
        {
            // Clamps to plus or minus 125 and scales by 256. 50 gives 12800 = 0x3200, written as
            // bytes 0x00 0x32.
            if (value > 125) value = 125;
            else if (value < -125) value = -125;

            value *= 256;

            // The mask clears the lowest four bits, so the written count is a multiple of 16. It
            // also drops bits above 15, so -10 becomes -2560 & 0xFFF0 = 0xF600, which the read
            // interprets as -2560 again.
            Int32 iValue = (Int32)value & 0xFFF0;

            abytReadingBytes[Offset] = (byte)iValue;
            abytReadingBytes[Offset + 1] = (byte)(iValue >> 8);
            return abytReadingBytes;
        }

        #endregion
    }

    #endregion

    #region Keller Pressure Channel

    /// <summary>
    /// Pressure channel whose subtype encodes both unit and full scale: the subtype's high byte
    /// selects absolute or gage, imperial or metric, and an index into RANGES. Readings are linear
    /// over 64000 counts offset by 768, and writing leaves the buffer untouched.
    /// </summary>
    internal class KellerPressure : PressureChannel
    {
        /// <summary>
        /// The lookup table that contains the reference ranges of each pressure subtype that is found in the SubType sent by device.
        /// </summary>
        private readonly ReadOnlyCollection<double> RANGES = new List<double>
        {
            -1,     //(bit value 0) 
            -.5,
            -.2,
            -.1,
            .1,
            .2,
            .5,
            1,
            2,
            5,
            10,
            20,
            50,
            100,
            200,
            400,
            600,
            1000,

        }.AsReadOnly();

        #region constructor
        /// <summary>
        /// The Description test reads SensorUnit right after the base constructor, so the subtype
        /// translation that sets it must already have run. AbsoluteRange widens SensorRange by 12
        /// percent, and Resolution is derived from SensorRange and the 64000-step count.
        /// </summary>
        internal KellerPressure(Int32 Subtype) : base(Subtype, Endianness.LittleEndian, new CalCalcTwoPoint())
        {
            Length = 2;

            //Port 0 will always be absolute and port 1 will be relative gage
            if (SensorUnit.Type == Unit.UnitType.AbsolutePressure)
                Description = "Absolute Pressure";
            else
                Description = "Gage Pressure";

            AbsoluteRange = SensorRange * 1.12;     //test can go over sensor range by 12% top and bottom
            Resolution = CalculateResolution(SensorRange, 64000);
        }
        #endregion constructor

        internal override Double TranslateBytesToReading(Byte[] abytReadingBytes, Int32 Offset)
        {
            // Example: raw 32768 less 768 is 32000, exactly half of the 64000 steps. That gives
            // 0.5 before SensorRange scales it and its Minimum is added back.
            var rawBytes = BitConverter.ToUInt16(abytReadingBytes, Offset);
            rawBytes -= 384 * 2;   //P0 is 0% and P128 is 100% so we need to subtract the amount of steps by 128 before calculating the percentage.
            Double percentage = rawBytes / 64000.0;        //64k steps between 100%
            percentage *= SensorRange;
            percentage += SensorRange.Minimum;            //add back my offset
            return percentage;
        }

        internal override Byte[] TranslateReadingToBytes(Byte[] abytReadingBytes, Double value, Int32 Offset)
        {
            // Writing is a no-op: the array comes back exactly as passed.
            return abytReadingBytes;
        }

        protected override void TranslatePressureSubtype(Int32 ChannelSubType)
        {
            // Only the high byte of the subtype is used. Bit 0 chooses metric, bits 6 and 7 both
            // clear choose absolute, and bits 1 to 5 index RANGES.
            Byte unitByte = (Byte)(ChannelSubType >> 8);
            bool metric = (unitByte & 0x01) == 0x01;
            
            if (!metric)
            {
                if ((unitByte >> 6) == 0x00)     //PSIAbsolute
                    SensorUnit = Unit.GetUnitFromBase(Unit.UnitBase.PSIA);
                else
                    SensorUnit = Unit.GetUnitFromBase(Unit.UnitBase.PSIG);
            }
            else
            {
                if ((unitByte >> 6) == 0x00)     //bar (mbar)
                    SensorUnit = Unit.GetUnitFromBase(Unit.UnitBase.BarA);
                else
                    SensorUnit = Unit.GetUnitFromBase(Unit.UnitBase.BarsG);
            }
            // DisplayUnit matches SensorUnit, so pressure is shown in the unit it was measured in.
            DisplayUnit = SensorUnit;

            // Example: unit byte 0x13 is metric, absolute and index 9, giving BarA with
            // SensorRange 0..5. Indices 18 to 31 lie past the 18-entry table and throw
            // ArgumentOutOfRangeException.
            double RangeMax = RANGES[((byte)(unitByte >> 1) & 0x1F)];
            // Negative table entries are vacuum ranges, stored as RangeMax..0 so that Minimum
            // stays the lower bound.
            if (RangeMax < 0)       //vacuum
                SensorRange = new Range(RangeMax, 0);
            else                   //positive pressure
                SensorRange = new Range(0, RangeMax);
        }
    }
    #endregion keller pressure channel
}
