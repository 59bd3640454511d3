/*
 * A 128-bit unsigned value kept as two 64-bit halves, converted to and from hex text of up to 32
 * digits with the high half first.
 */
using System;
using System.Globalization;

namespace VelleNix.Configuration.LoRa {
    internal struct UInt128 {
        internal ulong High, Low;       

        internal string ToHexString() {
            return High.ToString("X16") + Low.ToString("X16");
        }

        internal static UInt128 ParseHex(string s) {
            string[] arHexString = Split(s);
            UInt128 ui128Value;
            ui128Value.High = ulong.Parse(arHexString[0], NumberStyles.HexNumber);
            ui128Value.Low = ulong.Parse(arHexString[1], NumberStyles.HexNumber);
            return ui128Value;
        }

        /// <summary>
        /// Unlike ParseHex, bad digits return false with outValue zeroed instead of throwing. The
        /// digits are read with the current culture's number format.
        /// </summary>
        internal static bool TryParseHex(string s, out UInt128 outValue) {
            outValue = new UInt128();
            string[] arHexString = Split(s);
            if (ulong.TryParse(arHexString[0], NumberStyles.HexNumber, NumberFormatInfo.CurrentInfo, out ulong High) &&
                ulong.TryParse(arHexString[1], NumberStyles.HexNumber, NumberFormatInfo.CurrentInfo, out ulong Low)) {
                outValue.High = High;
                outValue.Low = Low;
                return true;
            }
            return false;
        }

        static string[] Split(string s) {
            // An optional "0x" prefix is removed and the text is left-padded to 32 digits. For
            // example, "0xFF" becomes 30 zeros then FF, so High is 0 and Low is 0xFF.
            string sInput = (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? s.Substring(2) : s).PadLeft(32, '0');
            string high = sInput.Substring(0, 16);
            string low = sInput.Substring(16);
            string[] arHexString = { high, low };
            return arHexString;
        }
    }
}
