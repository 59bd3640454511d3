/*
 * Models a 128-bit unsigned value as two 64-bit halves and converts it to and from binary and hex
 * text. The binary forms lay out Low before High, while hex text puts High first. ParseHex and
 * TryParseHex both go through Split, which normalizes the text into two 16-digit halves.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace VelleNix.Configuration.LoRa
{
  internal static class LoRaExtensions
  {
    /// <summary>
    /// Reads the low half first, matching the Low-then-High order that GetBytes writes.
    /// </summary>
    internal static UInt128 ReadUInt128(this BinaryReader b) => new UInt128 { Low = b.ReadUInt64(), High = b.ReadUInt64() };

    internal static byte[] GetBytes(this UInt128 b)
    {
      var result = new List<byte>();
      result.AddRange(BitConverter.GetBytes(b.Low));
      result.AddRange(BitConverter.GetBytes(b.High));
      return result.ToArray();
    }
  }

  internal struct UInt128
  {
    internal ulong High;
    internal ulong Low;

    internal string ToHexString()
    {
      // X16 pads each half, so the result is always 32 digits, e.g. High 1 and Low 0 give fifteen
      // zeros, a 1, then sixteen zeros.
      return High.ToString("X16") + Low.ToString("X16");
    }

    internal static UInt128 ParseHex(string value)
    {
      var hexStrings = Split(value);
      var result = new UInt128();
      result.High = ulong.Parse(hexStrings[0], System.Globalization.NumberStyles.HexNumber);
      result.Low = ulong.Parse(hexStrings[1], System.Globalization.NumberStyles.HexNumber);
      return result;
    }

    internal static bool TryParseHex(string value, out UInt128 result)
    {
      result = default(UInt128);
      var hexStrings = Split(value);
      // Returns false, with result left at default, if either half is not valid hex; a null value
      // still throws inside Split.
      if (!ulong.TryParse(hexStrings[0], System.Globalization.NumberStyles.HexNumber, System.Globalization.NumberFormatInfo.CurrentInfo, out ulong highOut))
        return false;
      if (!ulong.TryParse(hexStrings[1], System.Globalization.NumberStyles.HexNumber, System.Globalization.NumberFormatInfo.CurrentInfo, out ulong lowOut))
        return false;
      result.High = highOut;
      result.Low = lowOut;
      return true;
    }

    private static string[] Split(string value)
    {
      string high, low;
      // Strips an optional 0x prefix and left-pads to 32 digits, so "0x1F" yields High 0 and Low
      // 0x1F; text longer than 32 digits is not cut, so the low part holds all characters after
      // the first 16.
      var hexString = (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? value.Substring(2) : value).PadLeft(32, '0');
      high = hexString.Substring(0, 16);
      low = hexString.Substring(16);
      return new[] { high, low };
    }
  }
}
