/*
 * Defines pressure and water-level channels that turn two-byte counts into pressure or inches of
 * water, and back again. The PressureChannel constructor calls the abstract
 * TranslatePressureSubtype, which each subclass uses to decode the subtype into units,
 * ReferenceRange and ReferenceValue. The derived constructor bodies run after that and build
 * description, ranges and resolution from those values. Type-4 channels scale counts by a
 * full-scale count chosen from ReferenceValue, while the low-resolution channel uses offset binary
 * over 2.5 times ReferenceRange. The level channel wraps the Series1000Type4PressureChannel
 * conversion in a unit conversion.
 */
using System;

namespace VelleNix
{
    /// <summary>
    /// Channel that converts pressure counts into pressure.
    /// </summary>
    internal abstract class PressureChannel : Channel
    {

        #region Abstract Members

        /// <summary>
        /// Initializes the properties of the subtype
        /// </summary>
        protected abstract void TranslatePressureSubtype(int ChannelSubType);
        #endregion

        /// <summary>
        /// PressureChannel constructor.
        /// </summary>
        internal PressureChannel(int channelSubtype, Endianness endian, CalCalc calCalc) : base(endian, calCalc, channelSubtype)
        {
            // The subclass override runs before any derived constructor body, so those bodies can
            // read the units, ReferenceRange and ReferenceValue it sets. For the same reason, an
            // override cannot rely on anything a derived constructor body assigns.
            TranslatePressureSubtype(channelSubtype);
        }

        protected double CalculateResolution(double dblRange, double dblDivisions) {

            // The interval is the pressure step per division. For example, ReferenceRange 15 over
            // 15728.64 divisions gives about 0.00095.
            double dblInterval = dblRange / dblDivisions;
                        
            double dblAccuracy;
            //Calculate accuracy
			int i32Mantissa = (int)Math.Ceiling(10 * dblInterval.GetMantissa());
			// The scaled mantissa picks a step: 10 or less gives 1, 11 to 20 gives 2, 21 to 50
			// gives 5, and anything above 50 gives 10. That step is then multiplied by ten to the
			// interval's exponent.
			if (i32Mantissa <= 10)
				dblAccuracy = 1; 
			else if (i32Mantissa <= 20)			
				dblAccuracy = 2; 
			else if (i32Mantissa <= 25)			
				dblAccuracy = 5; 
			else if (i32Mantissa <= 50)			
				dblAccuracy = 5; 
			else			
				dblAccuracy = 10;           

            return dblAccuracy * Math.Pow(10, dblInterval.GetExponent());
        }
    }

    /// <summary>
    /// Shared two-byte conversion for type-4 pressure subtypes. The full-scale count and the ranges
    /// depend on the integer part of ReferenceValue, which the subclass's TranslatePressureSubtype
    /// has already set when this constructor body runs.
    /// </summary>
    internal abstract class Type4PressureChannel : PressureChannel
    {
        internal Type4PressureChannel(int channelSubtype, Endianness endian, CalCalc calCalc) : base(channelSubtype, endian, calCalc)
        {
            Length = 2; //Size of one reading in bytes

            // SensorUnit was set by the subtype translation, so the description follows the
            // absolute or gage bit decoded there.
            if (SensorUnit.Type == Unit.UnitType.AbsolutePressure)
                Description = "Absolute Pressure";
            else
                Description = "Gage Pressure";

            // The cast truncates, so 83.333 selects case 83, 16.667 selects case 16 and 20.833
            // selects case 20. Any value not listed throws ArgumentOutOfRangeException and
            // construction fails.
            switch ((int)ReferenceValue)
            {
                case 8:
                case 15:
                case 16:
                case 20:
                case 50:
                case 75:
                case 83:
                case 100:
                    // The absolute range runs from -1 to 2 times ReferenceRange, and the sensor
                    // range from 0 to ReferenceRange. For example, ReferenceRange 30 gives -30..60
                    // and 0..30.
                    AbsoluteRange = new Range(-1 * ReferenceRange, 2 * ReferenceRange);
                    SensorRange = new Range(0, ReferenceRange);
                    // The divisions are 0x200000 scaled by ReferenceValue/10000, using the
                    // untruncated ReferenceValue. For 75 this is 2097152 × 0.0075 = 15728.64,
                    // which matches the count the read formula maps to a full ReferenceRange when
                    // the full-scale count is 0x200000.
                    Resolution = CalculateResolution(ReferenceRange, (double)0x200000 * (ReferenceValue / 10000.0));
                    break;
                case 150:
                    // Only ReferenceValue 150 gets the -4 percent lower limit. For example,
                    // ReferenceRange 5000 gives an absolute range of -200..10000.
                    AbsoluteRange = new Range(-0.04 * ReferenceRange, 2 * ReferenceRange);
                    SensorRange = new Range(0, ReferenceRange);
                    Resolution = CalculateResolution(ReferenceRange, (double)0x200000 * (ReferenceValue / 10000.0));
                    break;
                default:
                    throw new ArgumentOutOfRangeException(Resources.Translations.Invalid, "subtype");
            }
        }

        #region Implementation of IChannel

        /// <summary>
        /// Translate byte data to a pressure reading.
        /// </summary>
        internal override double TranslateBytesToReading(byte[] abytReadingBytes, int Offset)
        {
            byte[] data = new byte[2];
            Array.Copy(abytReadingBytes, Offset, data, 0, 2);
            // Little-endian data is reversed so that data[0] is the high byte in the count below.
            if (Endianness == Endianness.LittleEndian)
                Array.Reverse(data);

            //Calibrated Value.
            int value = ((data[0] << 8) + data[1]);
            // Counts above 0xAAAA are read as negative by subtracting 0x10000. So 0xFFFF reads as
            // -1 and 0xAAAB as -21845, which lets readings fall below zero toward the absolute
            // minimum.
            if (value > 0xAAAA)
                value -= 0x10000;

            // The full-scale count depends on ReferenceValue: 0x1000000 for 8, 0x800000 for 15, 16
            // and 20, 0x400000 for 50, and 0x200000 for 75 to 150.
            double max = 0.0;
            //Calculate min, max, and range.
            switch ((int)ReferenceValue)
            {
                case 8:
                    max = 0x1000000;
                    break;
                case 15:
                case 16:
                case 20:
                    max = 0x800000;
                    break;
                case 75:
                case 83:
                case 100:
                case 150:
                    max = 0x200000;
                    break;
                case 50:
                    max = 0x400000;
                    break;
                default:
                    throw new InvalidOperationException(Resources.Translations.InvalidReferenceValue);
            }

            // Pressure is count / max × 10/(ReferenceValue/1000) × ReferenceRange. For example,
            // with ReferenceValue 75 and ReferenceRange 15, count 15729 gives 15729/2097152 ×
            // 133.33 × 15 ≈ 15.0.
            return (value / max) * (10.0 / (ReferenceValue / 1000.0)) * ReferenceRange;
        }

        internal override byte[] TranslateReadingToBytes(byte[] abytReadingBytes, double value, int Offset)
        {

            // The value is clamped to AbsoluteRange before encoding, so an out-of-range reading is
            // written as the nearest bound.
            if(value < AbsoluteRange.Minimum) value = AbsoluteRange.Minimum;
            if(value > AbsoluteRange.Maximum) value = AbsoluteRange.Maximum;

            int response = 0;
            switch ((int)ReferenceValue)
            {
                case 8:
                    // Each case inverts the read formula with the same full-scale count. The int
                    // cast truncates toward zero rather than rounding.
                    response = (int)(0x1000000 * ((value / ReferenceRange) / (10.0 / (ReferenceValue / 1000.0))));
                    break;
                case 15:
                case 16:
                case 20:
                    response = (int)(0x800000 * ((value / ReferenceRange) / (10.0 / (ReferenceValue / 1000.0))));
                    break;
                case 75:
                case 83:
                case 100:
                case 150:
                    response = (int)(0x200000 * ((value / ReferenceRange) / (10.0 / (ReferenceValue / 1000.0))));
                    break;
                case 50:
                    response = (int)(0x400000 * ((value / ReferenceRange) / (10.0 / (ReferenceValue / 1000.0))));
                    break;
                default:
                    throw new InvalidOperationException(Resources.Translations.InvalidReferenceValue);
            }
            byte[] data = new byte[2];
            // Only the low 16 bits are kept, so a negative response is written in two's
            // complement. For example, -1 becomes 0xFFFF, which the read path returns to -1
            // through the 0xAAAA test.
            data[0] = (byte)(response & 0xFF);
            data[1] = (byte)((response >> 8) & 0xFF);

            // The bytes are built low byte first, so big-endian channels reverse them before the
            // copy.
            if (Endianness == Endianness.BigEndian)
                Array.Reverse(data);

            Array.Copy(data, 0, abytReadingBytes, Offset, 2);

            return abytReadingBytes;
        }
        #endregion
    }

    /// <summary>
    /// Bit 0 of the subtype picks absolute (0) or gage (1) PSI, and bits 1 to 4 pick a row that
    /// sets ReferenceRange and ReferenceValue.
    /// </summary>
    internal class Series101Type4PressureChannel : Type4PressureChannel
    {
        internal Series101Type4PressureChannel(int Subtype) : base(Subtype, Endianness.BigEndian, new CalCalcTwoPoint()) { }

        protected override void TranslatePressureSubtype(int ChannelSubType)
        {
            Unit modifier;
            if ((ChannelSubType & 1) == 0)
            {
                modifier = SensorUnit = DisplayUnit = PSIA.Instance;
            }
            else
            {
                modifier = SensorUnit = DisplayUnit = PSIG.Instance;
            }
            // Shift binds tighter than &, so this is (ChannelSubType >> 1) & 0xF. For example,
            // subtype 7 gives gage PSI and row 3, which is range 15 with ReferenceValue 75.
            switch (ChannelSubType >> 1 & 0xF)
            {
                case 0:
                    ReferenceRange = 1;
                    ReferenceValue = 15;
                    break;
                case 1:
                    // Rows with no mapping throw NotImplementedException from inside the base
                    // constructor, so no channel object is produced.
                    throw new System.NotImplementedException(Resources.Translations.PressureTypeNotImplemented + ": 2PSI");
                case 2:
                    ReferenceRange = 5;
                    ReferenceValue = 50;
                    break;
                case 3:
                    ReferenceRange = 15;
                    ReferenceValue = 75;
                    break;
                case 4:
                    ReferenceRange = 30;
                    ReferenceValue = 75;
                    break;
                case 5:
                    throw new System.NotImplementedException(Resources.Translations.PressureTypeNotImplemented + " 50PSI");
                case 6:
                    throw new System.NotImplementedException(Resources.Translations.PressureTypeNotImplemented + " 60PSI");
                case 7:
                    ReferenceRange = 100;
                    // This value truncates to 83 in the Type4PressureChannel switches, but the
                    // scale formulas use the full value.
                    ReferenceValue = 83.333333333333333;
                    break;
                case 8:
                    throw new System.NotImplementedException(Resources.Translations.PressureTypeNotImplemented + " 150PSI");
                case 9:
                    throw new System.NotImplementedException(Resources.Translations.PressureTypeNotImplemented + " 200PSI");
                case 10:
                    throw new System.NotImplementedException(Resources.Translations.PressureTypeNotImplemented + " 300PSI");
                case 11:
                    throw new System.NotImplementedException(Resources.Translations.PressureTypeNotImplemented + " 500PSI");
                case 12:
                    throw new System.NotImplementedException(Resources.Translations.PressureTypeNotImplemented + " 1000PSI");
                case 13:
                    // Rows 13 and 14 need a gage subtype, meaning an odd number. SensorUnit then
                    // becomes inches of water while DisplayUnit stays PSIG.
                    if (SensorUnit.Type != Unit.UnitType.GagePressure)
                        throw new System.NotSupportedException(Resources.Translations.PressureTypeNotSupported);
                    SensorUnit = InchesWaterG.Instance;
                    ReferenceRange = 5;
                    ReferenceValue = 16.666666666666668;
                    break;
                case 14:
                    if (SensorUnit.Type != Unit.UnitType.GagePressure)
                        throw new System.NotSupportedException(Resources.Translations.PressureTypeNotSupported);
                    SensorUnit = InchesWaterG.Instance;
                    ReferenceRange = 10;
                    ReferenceValue = 20.833333333333333;
                    break;
                default:
                    // Row 15 of the 4-bit field lands here.
                    throw new System.NotSupportedException(Resources.Translations.PressureTypeNotSupported);
            }
        }
    }

    internal class UltraShockType4PressureChannel : Type4PressureChannel
    {
        internal UltraShockType4PressureChannel(int Subtype) : base(Subtype, Endianness.BigEndian, new CalCalcTwoPoint()) { }

        protected override void TranslatePressureSubtype(int ChannelSubType)
        {
            Unit modifier;
            if ((ChannelSubType & 1) == 0)
            {
                modifier = SensorUnit = DisplayUnit = PSIA.Instance;
            }
            else
            {
                modifier = SensorUnit = DisplayUnit = PSIG.Instance;
            }
            // This switch has no 0xF mask. Any value above 2, however large, falls to the default
            // of range 1 with ReferenceValue 15 instead of throwing.
            switch (ChannelSubType >> 1)
            {
                case 0:
                    ReferenceRange = 15;
                    ReferenceValue = 75;
                    break;
                case 1:
                    ReferenceRange = 30;
                    ReferenceValue = 75;
                    break;
                case 2:
                    ReferenceRange = 100;
                    ReferenceValue = 83.333333333333333;
                    break;
                default:
                    ReferenceRange = 1;
                    ReferenceValue = 15;
                    break;

            }
        }
    }

    internal class Series1000Type4PressureChannel : Type4PressureChannel
    {
        internal Series1000Type4PressureChannel(int Subtype) : base(Subtype,Endianness.BigEndian, new CalCalcTwoPoint()) { }

        protected override void TranslatePressureSubtype(int ChannelSubType)
        {
            Unit modifier;
            switch (ChannelSubType & 1)
            {
                case 0:
                    modifier = SensorUnit = DisplayUnit = PSIA.Instance;
                    break;
                case 1:
                    modifier = SensorUnit = DisplayUnit = PSIG.Instance;
                    break;
                default:
                    throw new System.ArgumentException(Resources.Translations.InvalidChannelSubtype, "subtype");
            }
            // All 16 values of the masked field are handled. Rows 0, 1, 2, 6 and 8 throw, and
            // every other row uses ReferenceValue 100, except row 15, which uses 150 and so gets
            // the -4 percent lower limit.
            switch (ChannelSubType >> 1 & 0xF)
            {
                case 0:
                    throw new System.NotImplementedException(Resources.Translations.PressureTypeNotImplemented + ": 1PSI");
                case 1:
                    throw new System.NotImplementedException(Resources.Translations.PressureTypeNotImplemented + ": 2PSI");
                case 2:
                    throw new System.NotImplementedException(Resources.Translations.PressureTypeNotImplemented + ": 5PSI");
                case 3:
                    ReferenceRange = 15;
                    ReferenceValue = 100;
                    break;
                case 4:
                    ReferenceRange = 30;
                    ReferenceValue = 100;
                    break;
                case 5:
                    ReferenceRange = 50;
                    ReferenceValue = 100;
                    break;
                case 6:
                    throw new System.NotImplementedException(Resources.Translations.PressureTypeNotImplemented + ": 60PSI");
                case 7:
                    ReferenceRange = 100;
                    ReferenceValue = 100;
                    break;
                case 8:
                    throw new System.NotImplementedException(Resources.Translations.PressureTypeNotImplemented + ": 150PSI");
                case 9:
                    ReferenceRange = 200;
                    ReferenceValue = 100;
                    break;
                case 10:
                    ReferenceRange = 300;
                    ReferenceValue = 100;
                    break;
                case 11:
                    ReferenceRange = 500;
                    ReferenceValue = 100;
                    break;
                case 12:
                    ReferenceRange = 1000;
                    ReferenceValue = 100;
                    break;
                case 13:
                    ReferenceRange = 2000;
                    ReferenceValue = 100;
                    break;
                case 14:
                    ReferenceRange = 3000;
                    ReferenceValue = 100;
                    break;
                case 15:
                    ReferenceRange = 5000;
                    ReferenceValue = 150;
                    break;
            }
        }
    }

    /// <summary>
    /// Derives directly from PressureChannel. Its subtype translation sets only the units and
    /// ReferenceRange, and its conversions do not use ReferenceValue.
    /// </summary>
    internal class LowResolutionPressureChannel : PressureChannel
    {
        /// <summary>
        /// Low Resolution Pressure Channel Constructor
        /// </summary>
        internal LowResolutionPressureChannel(int i32ChannelSubtype) : base(i32ChannelSubtype, Endianness.BigEndian, new CalCalcTwoPoint())
        {
            Length = 2; /* Size of reading in bytes */
            if (SensorUnit.Type == Unit.UnitType.AbsolutePressure)
                Description = "Absolute Pressure";
            else
                Description = "Gage Pressure";

            // The absolute range runs from -20 to 120 percent of ReferenceRange. For example, 30
            // gives -6..36.
            AbsoluteRange = new Range(-0.2 * ReferenceRange, 1.2 * ReferenceRange);
            SensorRange = new Range(0, ReferenceRange);
            Resolution = TranslatePressureResolutionLowRes(ReferenceRange, 12);
                
        }

        protected override void TranslatePressureSubtype(int ChannelSubType)
        {
            Unit modifier;
            switch(ChannelSubType & 1)
            {
                case 0:
                    modifier = SensorUnit = DisplayUnit = PSIA.Instance;
                    break;
                case 1:
                    modifier = SensorUnit = DisplayUnit = PSIG.Instance;
                    break;
                default:
                    throw new ArgumentException(Resources.Translations.InvalidChannelSubtype, "subtype");
            }
            // Rows 0, 1, 6 and 8 throw. Every other row of the 4-bit field sets ReferenceRange.
            switch (ChannelSubType >> 1 & 0xF)
            {
                case 0:
                    throw new System.NotImplementedException(Resources.Translations.PressureTypeNotImplemented + ": 1PSI");
                case 1:
                    throw new System.NotImplementedException(Resources.Translations.PressureTypeNotImplemented + ": 2PSI");
                case 2:
                    ReferenceRange = 5;
                    break;
                case 3:
                    ReferenceRange = 15;
                    break;
                case 4:
                    ReferenceRange = 30;
                    break;
                case 5:
                    ReferenceRange = 50;
                    break;
                case 6:
                    throw new System.NotImplementedException(Resources.Translations.PressureTypeNotImplemented + ": 60PSI");
                case 7:
                    ReferenceRange = 100;
                    break;
                case 8:
                    throw new System.NotImplementedException(Resources.Translations.PressureTypeNotImplemented + ": 150PSI");
                case 9:
                    ReferenceRange = 200;
                    break;
                case 10:
                    ReferenceRange = 300;
                    break;
                case 11:
                    ReferenceRange = 500;
                    break;
                case 12:
                    ReferenceRange = 1000;
                    break;
                case 13:
                    ReferenceRange = 2000;
                    break;
                case 14:
                    ReferenceRange = 3000;
                    break;
                case 15:
                    ReferenceRange = 5000;
                    break;
            }
        }

        /// <summary>
        /// Determine resolution based on 12 bit low res data
        /// </summary>
        /// <returns>pressure resolution based on reference range.</returns>
        private double TranslatePressureResolutionLowRes( double dblReferenceRange, int bits)
        {
            // 4096 / 2.5 = 1638.4 divisions. For example, ReferenceRange 15 gives an interval of
            // about 0.00916 before CalculateResolution rounds it.
            double dblDivisions = (1<<bits) / 2.5;
            return CalculateResolution(dblReferenceRange, dblDivisions);
        }

        #region Implementation of IChannel

        /// <summary>
        /// Translate byte data to a pressure reading.
        /// </summary>
        internal override double TranslateBytesToReading(byte[] abytReadingBytes, int Offset)
        {

            //Get code units.
            int value = 0;
            // The first byte is always read as the high byte. The Endianness property is not
            // consulted.
            value = ((int)abytReadingBytes[Offset + 0] << 8) + (int)abytReadingBytes[Offset + 1];
            // Offset binary: 32768 is zero, and the 16-bit span covers 2.5 × ReferenceRange. With
            // ReferenceRange 30, count 0 gives -37.5, 32768 gives 0, and 65535 gives about 37.5.
            return ( 2.5 * ReferenceRange) * ((value - 32768) / 65536.0);
        }

        internal override byte[] TranslateReadingToBytes(byte[] abytReadingBytes, double value, int Offset)
        {
            int response = 0;
            // Inverts the read formula, then rounds, clamps and writes high byte first. For
            // example, 15 with ReferenceRange 30 gives round(65536 × 15 / 75) + 32768 = 13107 +
            // 32768 = 45875.
            response = (int)Math.Round(65536 * value / (2.5 * ReferenceRange)) + 32768;
            if (response < 0) response = 0;
            else if (response > 65535) response = 65535;
            abytReadingBytes[Offset + 0] = (byte)((response >> 8) & 0xFF);
            abytReadingBytes[Offset + 1] = (byte)(response & 0xFF);
            return abytReadingBytes;
        }
        #endregion
    }

    internal class Type4LevelChannel : Series1000Type4PressureChannel
    {
        internal Type4LevelChannel(int subtype) : base(subtype)
        {
            // Sets ReferenceRange and ReferenceValue from the subtype again before the lines below
            // read them.
            TranslatePressureSubtype(subtype);
            Description = "Water Level";
            // SensorUnit becomes WaterInches here. The conversions in this class convert between
            // the water PSI of the base scale and WaterInches.
            SensorUnit = DisplayUnit = WaterInches.Instance;
            // Each table entry is 24 times its pressure key. For example, ReferenceRange 30 gives
            // 720, so SensorRange is 0..720 and the absolute maximum is 1440.
            double range = TranslateLevelRange(ReferenceRange);
            // default(Range) followed by bound assignments needs Range to be a value type. Both
            // bounds are filled in before the single AbsoluteRange assignment at the end.
            Range absoluteRange = default(Range);
            absoluteRange.Maximum = 2 * range;
            SensorRange = new Range(0, range);
            // Only ReferenceValue 100 has the full -1x lower limit and the tabulated resolution.
            // Every other ReferenceValue uses the -4 percent limit and the computed resolution.
            if (ReferenceValue == 100)
            {
                absoluteRange.Minimum = -1 * range;
                Resolution = TranslateLevelResolution(ReferenceRange);
            }
            else
            {
                // For example, row 15 of Series1000Type4PressureChannel (ReferenceRange 5000,
                // ReferenceValue 150) gives level range 120000 and an absolute range of
                // -4800..240000.
                absoluteRange.Minimum = -0.04 * range;
                // The resolution comes from the level range, not from the pressure ReferenceRange.
                Resolution = CalculateResolution(range, (double)0x200000 * (ReferenceValue / 10000.0));
            }
            AbsoluteRange = absoluteRange;
        }

        protected double TranslateLevelResolution(double pressureRange)
        {
            // The range is rounded to the nearest integer before lookup. A range not listed gets
            // resolution 1 instead of throwing.
            switch((int)Math.Round(pressureRange))
            {
                case 1:
                    return 0.002;
                case 2:
                    return 0.005;
                case 5:
                    return 0.01;
                case 15:
                    return 0.02;
                case 30:
                    return 0.05;
                case 50:
                    return 0.1;
                case 100:
                case 150:
                    return 0.2;
                case 200:
                case 300:
                    return 0.5;
                case 500:
                    return 1;
                case 1000:
                    return 2;
                case 2000:
                    return 4;
                case 3000:
                    return 6;
                case 5000:
                    return 12;
                default:
                    return 1;

            }
        }

        protected double TranslateLevelRange( double pressureRange)
        {
            // A range not listed throws NotSupportedException, which aborts construction of the
            // level channel.
            switch((int)Math.Round(pressureRange))
            {
                case 1:
                    return 24;
                case 2:
                    return 48;
                case 5:
                    return 120;
                case 15:
                    return 360;
                case 30:
                    return 720;
                case 50:
                    return 1200;
                case 60:
                    return 1440;
                case 100:
                    return 2400;
                case 150:
                    return 3600;
                case 200:
                    return 4800;
                case 300:
                    return 7200;
                case 500:
                    return 12000;
                case 1000:
                    return 24000;
                case 2000:
                    return 48000;
                case 3000:
                    return 72000;
                case 5000:
                    return 120000;
                default:
                    throw new System.NotSupportedException(Resources.Translations.InvalidPressureRange);
            }
        }

        internal override double TranslateBytesToReading(byte[] abytReadingBytes, int Offset)
        {
            // The base decodes the counts, and the result is converted afterwards. The write path
            // applies the two conversions in the opposite order, so the pair stays inverse.
            double value = base.TranslateBytesToReading(abytReadingBytes, Offset);
            return WaterPSI.Instance.Convert(value, WaterInches.Instance);
        }

        internal override byte[] TranslateReadingToBytes(byte[] abytReadingBytes, double value, int Offset)
        {
            value = WaterInches.Instance.Convert(value, WaterPSI.Instance);
            return base.TranslateReadingToBytes(abytReadingBytes, value, Offset);
        }
    }
}
