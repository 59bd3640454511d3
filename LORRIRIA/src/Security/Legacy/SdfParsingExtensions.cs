/*
 * Turns raw byte fields from legacy records into .NET values: UTF-16 text, OLE Automation dates,
 * WPF colours, flags and VelleNix unit objects. The numeric and colour readers start at offset 0
 * and ignore any bytes past the width they need, so callers must pass an array already cut to the
 * field. None of the readers checks length first, so a too-short array makes the BitConverter call
 * or the indexer throw. ToUnit turns a stored integer into a unit through the private code enum at
 * the end of the class.
 */
using System;
using System.Windows.Media;
using VelleNix.Units;

namespace LORRIRIA.Security.Legacy
{
    public static class SdfParsingExtensions
    {
        /// <summary>
        /// Decodes the whole array as UTF-16 little-endian, two bytes per character, then strips
        /// NUL characters from both ends so fixed-width padding vanishes: bytes 41 00 42 00 00 00
        /// become "AB\0" and then "AB". NULs between other characters are kept.
        /// </summary>
        public static string ToUnicodeString(this byte[] bytes)
        {
            return System.Text.Encoding.Unicode.GetString(bytes).Trim('\0');
        }

        /// <summary>
        /// Reads the first eight bytes as a double in the machine's byte order and treats it as an
        /// OLE Automation date, where the whole part counts days from the OLE base date and the
        /// fraction is the time of day, so a fraction of .5 gives midday and .25 gives 06:00. Fewer
        /// than eight bytes, or a double outside the range DateTime.FromOADate accepts, throws.
        /// </summary>
        public static DateTime OADateToDateTime(this byte[] bytes)
        {
            return DateTime.FromOADate(BitConverter.ToDouble(bytes, 0));
        }

        /// <summary>
        /// Takes bytes 0, 1 and 2 as red, green and blue, and Color.FromRgb makes the colour fully
        /// opaque (alpha 255). A fourth byte is ignored rather than read as alpha, and an array
        /// shorter than three bytes throws IndexOutOfRangeException.
        /// </summary>
        public static Color ToColor(this byte[] bytes)
        {
            return Color.FromRgb(bytes[0], bytes[1], bytes[2]);
        }

        /// <summary>
        /// Reads a 16-bit integer from the first two bytes and treats any non-zero value as true,
        /// so both 0x0001 and 0xFFFF (-1) give true and only two zero bytes give false. A one-byte
        /// array throws because BitConverter needs two bytes.
        /// </summary>
        public static bool ToBoolean(this byte[] bytes)
        {
            return BitConverter.ToInt16(bytes, 0) != 0;
        }

        /// <summary>
        /// Reads a 32-bit code from the first four bytes and returns the Instance member of the
        /// matching VelleNix unit class. The cast to the enum accepts any integer, so a code with
        /// no case below, such as 0 or 260, falls through the switch and the method returns null.
        /// Callers must handle a null unit.
        /// </summary>
        public static Unit ToUnit(this byte[] bytes)
        {
            Unit result = null;

            // BitConverter uses the machine's byte order, so on little-endian hosts the code 258
            // is stored as bytes 02 01 00 00.
            LegacyColorCode colorCode = (LegacyColorCode)BitConverter.ToInt32(bytes, 0);

            switch (colorCode)
            {

                case LegacyColorCode.Pulses:
                    result = Pulse.Instance;
                    break;
                case LegacyColorCode.State:
                    result = State.Instance;
                    break;
                case LegacyColorCode.Kelvin:
                    result = TemperatureK.Instance;
                    break;
                case LegacyColorCode.DegreesCelsius:
                    result = TemperatureC.Instance;
                    break;
                case LegacyColorCode.DegreesRankine:
                    result = TemperatureR.Instance;
                    break;
                case LegacyColorCode.DegreesFahrenheit:
                    result = TemperatureF.Instance;
                    break;
                case LegacyColorCode.PercentRH:
                    result = HumidityRH.Instance;
                    break;
                case LegacyColorCode.WaterVaporConcenration:
                    result = HumidityA.Instance;
                    break;
                case LegacyColorCode.DewPointKelvin:
                    result = DewPointDegreesK.Instance;
                    break;
                case LegacyColorCode.DewPointDegreesCelsius:
                    result = DewPointDegreesC.Instance;
                    break;
                case LegacyColorCode.DewPointDegreesRankine:
                    result = DewPointDegreesR.Instance;
                    break;
                case LegacyColorCode.DewPointDegreesFahrenheit:
                    result = DewPointDegreesF.Instance;
                    break;
                case LegacyColorCode.TCVolts:
                    result = TCVolts.Instance;
                    break;
                case LegacyColorCode.TCMillivolts:
                    result = TCMillivolts.Instance;
                    break;
                case LegacyColorCode.TCMicrovolts:
                    result = TCMicrovolts.Instance;
                    break;
                case LegacyColorCode.Volts:
                    result = Volts.Instance;
                    break;
                case LegacyColorCode.Millivolts:
                    result = Millivolts.Instance;
                    break;
                case LegacyColorCode.Microvolts:
                    result = Microvolts.Instance;
                    break;
                case LegacyColorCode.Amps:
                    result = Amperes.Instance;
                    break;
                case LegacyColorCode.Milliamps:
                    result = Milliamperes.Instance;
                    break;
                case LegacyColorCode.Microamps:
                    result = Microamperes.Instance;
                    break;
                case LegacyColorCode.PSIA:
                    result = PSIA.Instance;
                    break;
                case LegacyColorCode.BarA:
                    result = BarA.Instance;
                    break;
                case LegacyColorCode.MillibarA:
                    result = MillibarA.Instance;
                    break;
                case LegacyColorCode.AtmospheresA:
                    result = AtmospheresA.Instance;
                    break;
                case LegacyColorCode.TorrA:
                    result = TorrsA.Instance;
                    break;
                case LegacyColorCode.PascalsA:
                    result = PascalsA.Instance;
                    break;
                case LegacyColorCode.KiloPascalsA:
                    result = KilopascalsA.Instance;
                    break;
                case LegacyColorCode.MegaPascalsA:
                    result = MegapascalsA.Instance;
                    break;
                case LegacyColorCode.MillimetersMercuryA:
                    result = MillimetersMercuryA.Instance;
                    break;
                case LegacyColorCode.InchesMercuryA:
                    result = InchesMercuryA.Instance;
                    break;
                case LegacyColorCode.InchesWaterA:
                    result = InchesWaterA.Instance;
                    break;
                case LegacyColorCode.MetersWaterA:
                    result = MetersWaterA.Instance;
                    break;
                case LegacyColorCode.AltitudeFeetA:
                    result = AltitudeFeet.Instance;
                    break;
                case LegacyColorCode.AltitudeMetersA:
                    result = AltitudeMeters.Instance;
                    break;
                case LegacyColorCode.PSIG:
                    result = PSIG.Instance;
                    break;
                case LegacyColorCode.BarG:
                    result = BarG.Instance;
                    break;
                case LegacyColorCode.MillibarG:
                    result = MillibarG.Instance;
                    break;
                case LegacyColorCode.AtmospheresG:
                    result = AtmospheresG.Instance;
                    break;
                case LegacyColorCode.TorrG:
                    result = TorrsG.Instance;
                    break;
                case LegacyColorCode.PascalsG:
                    result = PascalsG.Instance;
                    break;
                case LegacyColorCode.KiloPascalsG:
                    result = KilopascalsG.Instance;
                    break;
                case LegacyColorCode.MegaPascalsG:
                    result = MegapascalsG.Instance;
                    break;
                case LegacyColorCode.MillimetersMercuryG:
                    result = MillimetersMercuryG.Instance;
                    break;
                case LegacyColorCode.InchesMercuryG:
                    result = InchesMercuryG.Instance;
                    break;
                case LegacyColorCode.InchesWaterG:
                    result = InchesWaterG.Instance;
                    break;
                case LegacyColorCode.MetersWaterG:
                    result = MetersWaterG.Instance;
                    break;
                case LegacyColorCode.WaterPSI:
                    result = WaterPSI.Instance;
                    break;
                case LegacyColorCode.WaterMils:
                    result = WaterMils.Instance;
                    break;
                case LegacyColorCode.WaterInches:
                    result = WaterInches.Instance;
                    break;
                case LegacyColorCode.WaterFeet:
                    result = WaterFeet.Instance;
                    break;
                case LegacyColorCode.WaterMillimeters:
                    result = WaterMillimeters.Instance;
                    break;
                case LegacyColorCode.WaterCentimeters:
                    result = WaterCentimeters.Instance;
                    break;
                case LegacyColorCode.WaterMeters:
                    result = WaterMeters.Instance;
                    break;
                case LegacyColorCode.ShockGravities:
                    result = Gravities.Instance;
                    break;
                case LegacyColorCode.ShockMicrogravities:
                    result = Microgravities.Instance;
                    break;
                case LegacyColorCode.TemperatureOhms:
                    result = TempOhms.Instance;
                    break;
                case LegacyColorCode.pHVolts:
                    result = pHVolts.Instance;
                    break;
                case LegacyColorCode.pHMilliVolts:
                    result = pHMillivolts.Instance;
                    break;
                case LegacyColorCode.pH:
                    result = VelleNix.Units.pH.Instance;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Private, so ToUnit is its only user. Each value is the integer stored in the legacy
        /// data, and changing one changes which stored code maps to which unit. Codes within a
        /// family are consecutive, such as Kelvin 272 through DegreesFahrenheit 275, and there are
        /// gaps between families, so a new entry must take the exact stored value rather than the
        /// next free number.
        /// </summary>
        private enum LegacyColorCode
        {
            Pulses = 258,
            State = 259,
            Kelvin = 272,
            DegreesCelsius = 273,
            DegreesRankine = 274,
            DegreesFahrenheit = 275,
            PercentRH = 288,
            WaterVaporConcenration = 304,
            DewPointKelvin = 320,
            DewPointDegreesCelsius = 321,
            DewPointDegreesRankine = 322,
            DewPointDegreesFahrenheit = 323,
            TCVolts = 336,
            TCMillivolts = 337,
            TCMicrovolts = 338,
            Volts = 352,
            Millivolts = 353,
            Microvolts = 354,
            Amps = 368,
            Milliamps = 369,
            Microamps = 370,
            PSIA = 384,
            BarA = 385,
            MillibarA = 386,
            AtmospheresA = 387,
            TorrA = 388,
            PascalsA = 389,
            KiloPascalsA = 390,
            MegaPascalsA = 391,
            MillimetersMercuryA = 392,
            InchesMercuryA = 393,
            InchesWaterA = 394,
            MetersWaterA = 395,
            AltitudeFeetA = 396,
            AltitudeMetersA = 397,
            PSIG = 400,
            BarG = 401,
            MillibarG = 402,
            AtmospheresG = 403,
            TorrG = 404,
            PascalsG = 405,
            KiloPascalsG = 406,
            MegaPascalsG = 407,
            MillimetersMercuryG = 408,
            InchesMercuryG = 409,
            InchesWaterG = 410,
            MetersWaterG = 411,
            WaterPSI = 416,
            WaterMils = 417,
            WaterInches = 418,
            WaterFeet = 419,
            WaterMillimeters = 420,
            WaterCentimeters = 421,
            WaterMeters = 422,
            ShockGravities = 432,
            ShockMicrogravities = 433,
            TemperatureOhms = 496,

            /// <summary>
            /// These three codes are lower than every other code but are listed last. Declaration
            /// order affects neither the cast nor the switch; only the numeric values matter.
            /// </summary>
            pHVolts = 240,
            pHMilliVolts = 241,
            pH = 224
        }
    }
}
