/*
 * Converts raw byte arrays read from a legacy binary source into .NET values: UTF-16 text with
 * null padding removed, OLE Automation dates, RGB colours, 16-bit flags and measurement units.
 * Each extension method reads from index 0 of the array and takes only the bytes it needs. Apart
 * from unit codes that match no case, a short array makes these methods throw rather than return a
 * default. ToUnit reads a 32-bit code and maps it to a unit type from VelleNix.Units through the
 * private LegacyColorCode enum.
 */
using VelleNix.Units;
using System;
using System.Windows.Media;

namespace LORRIRIA.Security.Legacy
{
    public static class SdfParsingExtensions
    {
        /// <summary>
        /// Numeric codes stored in the legacy data for each unit, as written in hex with decimal
        /// comments. Related units share a block, for example absolute pressures at 0x180–0x18D and
        /// gauge pressures at 0x190–0x19B. The pH codes fall below 0x100, outside the other blocks.
        /// ToUnit switches on these values, so changing a value changes which stored code maps to
        /// which unit.
        /// </summary>
        private enum LegacyColorCode
        {
            Pulses = 0x102, //258
            State = 0x103, //259
            Kelvin = 0x110, //272
            DegreesCelsius = 0x111, //273
            DegreesRankine = 0x112, //274
            DegreesFahrenheit = 0x113, //275
            PercentRH = 0x120, //288
            WaterVaporConcenration = 0x130, //304
            DewPointKelvin = 0x140, //320
            DewPointDegreesCelsius = 0x141, //321
            DewPointDegreesRankine = 0x142, //322
            DewPointDegreesFahrenheit = 0x143, //323
            TCVolts = 0x150, //336
            TCMillivolts = 0x151, //337
            TCMicrovolts = 0x152, //338
            Volts = 0x160, //352
            Millivolts = 0x161, //353
            Microvolts = 0x162, //354
            Amps = 0x170, //368
            Milliamps = 0x171, //369
            Microamps = 0x172, //370
            PSIA = 0x180, //384
            BarA = 0x181, //385
            MillibarA = 0x182, //386
            AtmospheresA = 0x183, //387
            TorrA = 0x184, //388
            PascalsA = 0x185, //389
            KiloPascalsA = 0x186, //390
            MegaPascalsA = 0x187, //391
            MillimetersMercuryA = 0x188, //392
            InchesMercuryA = 0x189, //393
            InchesWaterA = 0x18A, //394
            MetersWaterA = 0x18B, //395
            AltitudeFeetA = 0x18C, //396
            AltitudeMetersA = 0x18D, //397
            PSIG = 0x190, //400
            BarG = 0x191, //401
            MillibarG = 0x192, //402
            AtmospheresG = 0x193, //403
            TorrG = 0x194, //404
            PascalsG = 0x195, //405
            KiloPascalsG = 0x196, //406
            MegaPascalsG = 0x197, //407
            MillimetersMercuryG = 0x198, //408
            InchesMercuryG = 0x199, //409
            InchesWaterG = 0x19A, //410
            MetersWaterG = 0x19B, //411
            WaterPSI = 0x1A0, //416
            WaterMils = 0x1A1, //417
            WaterInches = 0x1A2, //418
            WaterFeet = 0x1A3, //419
            WaterMillimeters = 0x1A4, //420
            WaterCentimeters = 0x1A5, //421
            WaterMeters = 0x1A6, //422
            ShockGravities = 0x1B0, //432
            ShockMicrogravities = 0x1B1, //433
            TemperatureOhms = 0x1F0, //496
            pHVolts = 0xF0, //240
            pHMilliVolts = 0xF1, //241
            pH = 0xE0 //224
        }

        /// <summary>
        /// Decodes the bytes as UTF-16 little-endian, which is what Encoding.Unicode means, so each
        /// character takes two bytes. Trim then removes NUL characters from both ends, which strips
        /// the zero padding of a fixed-width field. A NUL in the middle of the text is kept. An
        /// empty array gives an empty string.
        /// </summary>
        public static string ToUnicodeString(this byte[] bytes)
        {
            return System.Text.Encoding.Unicode.GetString(bytes).Trim('\0');
        }

        /// <summary>
        /// Reads the first 8 bytes as a double in the machine's byte order and treats it as an OLE
        /// Automation date. In that format the whole part counts days and the fraction is the time
        /// of day, so a value ending in .5 means noon. An array shorter than 8 bytes, or a double
        /// outside the range FromOADate accepts, makes the call throw an ArgumentException.
        /// </summary>
        public static DateTime OADateToDateTime(this byte[] bytes)
        {
            var aDouble = BitConverter.ToDouble(bytes, 0);
            return DateTime.FromOADate(aDouble);
        }

        /// <summary>
        /// Takes bytes 0, 1 and 2 as red, green and blue. Color.FromRgb sets alpha to 255, so the
        /// colour is always fully opaque. Bytes after index 2 are ignored. An array with fewer than
        /// three bytes throws IndexOutOfRangeException.
        /// </summary>
        public static Color ToColor(this byte[] bytes)
        {
            return Color.FromRgb(bytes[0], bytes[1], bytes[2]);
        }

        /// <summary>
        /// Reads a 16-bit value, so at least two bytes are required. Any non-zero value counts as
        /// true, not just 1. For example, bytes FF FF read as -1 give true, and only 00 00 gives
        /// false.
        /// </summary>
        public static bool ToBoolean(this byte[] bytes)
        {
            return BitConverter.ToInt16(bytes, 0) != 0;
        }

        /// <summary>
        /// Maps a stored 32-bit unit code to the Instance member of the matching unit type. Any
        /// code that matches no case leaves the result null, so callers must handle a null unit.
        /// </summary>
        public static Unit ToUnit(this byte[] bytes)
        {
            // Stays null unless a case below matches, so an unknown or zero code returns null
            // instead of throwing.
            Unit unit = null;

            // The cast does not check that the value is a defined enum member, so an unknown code
            // reaches the switch and falls through. On a little-endian machine, the bytes 11 01 00
            // 00 read as 0x111, which is 273. That value matches DegreesCelsius and gives
            // TemperatureC.Instance. Fewer than four bytes makes BitConverter throw.
            var colorCode = (LegacyColorCode)BitConverter.ToInt32(bytes, 0);
            switch (colorCode)
            {
                case LegacyColorCode.Pulses:
                    unit = Pulse.Instance;
                    break;
                case LegacyColorCode.State:
                    unit = State.Instance;
                    break;
                case LegacyColorCode.Kelvin:
                    unit = TemperatureK.Instance;
                    break;
                case LegacyColorCode.DegreesCelsius:
                    unit = TemperatureC.Instance;
                    break;
                case LegacyColorCode.DegreesRankine:
                    unit = TemperatureR.Instance;
                    break;
                case LegacyColorCode.DegreesFahrenheit:
                    unit = TemperatureF.Instance;
                    break;
                case LegacyColorCode.PercentRH:
                    unit = HumidityRH.Instance;
                    break;
                case LegacyColorCode.pHVolts:
                    unit = pHVolts.Instance;
                    break;
                case LegacyColorCode.pHMilliVolts:
                    unit = pHMillivolts.Instance;
                    break;
                case LegacyColorCode.pH:
                    unit = pH.Instance;
                    break;
                case LegacyColorCode.WaterVaporConcenration:
                    unit = HumidityA.Instance;
                    break;
                case LegacyColorCode.DewPointKelvin:
                    unit = DewPointDegreesK.Instance;
                    break;
                case LegacyColorCode.DewPointDegreesCelsius:
                    unit = DewPointDegreesC.Instance;
                    break;
                case LegacyColorCode.DewPointDegreesRankine:
                    unit = DewPointDegreesR.Instance;
                    break;
                case LegacyColorCode.DewPointDegreesFahrenheit:
                    unit = DewPointDegreesF.Instance;
                    break;
                case LegacyColorCode.TCVolts:
                    unit = TCVolts.Instance;
                    break;
                case LegacyColorCode.TCMillivolts:
                    unit = TCMillivolts.Instance;
                    break;
                case LegacyColorCode.TCMicrovolts:
                    unit = TCMicrovolts.Instance;
                    break;
                case LegacyColorCode.Volts:
                    unit = Volts.Instance;
                    break;
                case LegacyColorCode.Millivolts:
                    unit = Millivolts.Instance;
                    break;
                case LegacyColorCode.Microvolts:
                    unit = Microvolts.Instance;
                    break;
                case LegacyColorCode.Amps:
                    unit = Amperes.Instance;
                    break;
                case LegacyColorCode.Milliamps:
                    unit = Milliamperes.Instance;
                    break;
                case LegacyColorCode.Microamps:
                    unit = Microamperes.Instance;
                    break;
                case LegacyColorCode.PSIA:
                    unit = PSIA.Instance;
                    break;
                case LegacyColorCode.BarA:
                    unit = BarA.Instance;
                    break;
                case LegacyColorCode.MillibarA:
                    unit = MillibarA.Instance;
                    break;
                case LegacyColorCode.AtmospheresA:
                    unit = AtmospheresA.Instance;
                    break;
                case LegacyColorCode.TorrA:
                    unit = TorrsA.Instance;
                    break;
                case LegacyColorCode.PascalsA:
                    unit = PascalsA.Instance;
                    break;
                case LegacyColorCode.KiloPascalsA:
                    unit = KilopascalsA.Instance;
                    break;
                case LegacyColorCode.MegaPascalsA:
                    unit = MegapascalsA.Instance;
                    break;
                case LegacyColorCode.MillimetersMercuryA:
                    unit = MillimetersMercuryA.Instance;
                    break;
                case LegacyColorCode.InchesMercuryA:
                    unit = InchesMercuryA.Instance;
                    break;
                case LegacyColorCode.InchesWaterA:
                    unit = InchesWaterA.Instance;
                    break;
                case LegacyColorCode.MetersWaterA:
                    unit = MetersWaterA.Instance;
                    break;
                case LegacyColorCode.AltitudeFeetA:
                    // The absolute altitude codes map to AltitudeFeet and AltitudeMeters, which
                    // have no A suffix. They differ from the pressure units that carry one.
                    unit = AltitudeFeet.Instance;
                    break;
                case LegacyColorCode.AltitudeMetersA:
                    unit = AltitudeMeters.Instance;
                    break;
                case LegacyColorCode.PSIG:
                    unit = PSIG.Instance;
                    break;
                case LegacyColorCode.BarG:
                    unit = BarG.Instance;
                    break;
                case LegacyColorCode.MillibarG:
                    unit = MillibarG.Instance;
                    break;
                case LegacyColorCode.AtmospheresG:
                    unit = AtmospheresG.Instance;
                    break;
                case LegacyColorCode.TorrG:
                    unit = TorrsG.Instance;
                    break;
                case LegacyColorCode.PascalsG:
                    unit = PascalsG.Instance;
                    break;
                case LegacyColorCode.KiloPascalsG:
                    unit = KilopascalsG.Instance;
                    break;
                case LegacyColorCode.MegaPascalsG:
                    unit = MegapascalsG.Instance;
                    break;
                case LegacyColorCode.MillimetersMercuryG:
                    unit = MillimetersMercuryG.Instance;
                    break;
                case LegacyColorCode.InchesMercuryG:
                    unit = InchesMercuryG.Instance;
                    break;
                case LegacyColorCode.InchesWaterG:
                    unit = InchesWaterG.Instance;
                    break;
                case LegacyColorCode.MetersWaterG:
                    unit = MetersWaterG.Instance;
                    break;
                case LegacyColorCode.WaterPSI:
                    unit = WaterPSI.Instance;
                    break;
                case LegacyColorCode.WaterMils:
                    unit = WaterMils.Instance;
                    break;
                case LegacyColorCode.WaterInches:
                    unit = WaterInches.Instance;
                    break;
                case LegacyColorCode.WaterFeet:
                    unit = WaterFeet.Instance;
                    break;
                case LegacyColorCode.WaterMillimeters:
                    unit = WaterMillimeters.Instance;
                    break;
                case LegacyColorCode.WaterCentimeters:
                    unit = WaterCentimeters.Instance;
                    break;
                case LegacyColorCode.WaterMeters:
                    unit = WaterMeters.Instance;
                    break;
                case LegacyColorCode.ShockGravities:
                    unit = Gravities.Instance;
                    break;
                case LegacyColorCode.ShockMicrogravities:
                    unit = Microgravities.Instance;
                    break;
                case LegacyColorCode.TemperatureOhms:
                    unit = TempOhms.Instance;
                    break;
            }
            return unit;
        }
    }
}
