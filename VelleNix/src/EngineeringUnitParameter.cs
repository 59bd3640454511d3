/*
 * Converts an engineering unit (description, label, gain and offset) to and from a fixed
 * configuration byte block, and back again. Byte 0 carries flags and the description length, bytes
 * 1 to 10 are text, and the gain and offset sit as packed 3-byte numbers at 11 and 14. Setting
 * Unit re-encodes the block and raises a change. Setting ChannelDisplayUnit re-decodes the current
 * bytes against the new channel unit.
 */
using System;
using VelleNix.Units;
using MTCommon.Extensions;

namespace VelleNix;

internal class EngineeringUnitParameter : Configuration.TranslatableParameter
{
   /// <summary>
   /// Count of bytes in the 10-byte text area that hold the short description; the label takes the
   /// remaining bytes.
   /// </summary>
   private int _shortDescriptionLength;
    private Unit _channelUnit;
   private protected EngineeringUnit _engineeringUnit;

    internal EngineeringUnitParameter(int offset, int length, Configuration.ConfigParameterCollection parent, Unit chanUnit)
    : base(offset, length)
    {
        _channelUnit = chanUnit;
        Parent = parent;
        _UpdateOn = Configuration.UpdateOn.Start;
    }

    internal Unit ChannelDisplayUnit
    {
        get {
            return _channelUnit;
        }
        set {
            // Re-decoding from ConfigBytes rebuilds the unit on the new channel unit's base, so
            // the decoded unit follows the channel.
            if (Equals(_channelUnit, value)) return;
            _channelUnit = value;
            TranslateToParameter(ConfigBytes);
        }
    }

    public EngineeringUnit Unit
    {
        get {
            return _engineeringUnit;
        }
        set {
            // This is a reference check, so assigning an equal but distinct unit still re-encodes
            // the bytes and raises the change.
            if (ReferenceEquals(value, _engineeringUnit)) return;
            _engineeringUnit = value;
            TranslateToBytes();
            OnPropertyChanged(nameof(Unit));
        }
    }

    protected override void TranslateToParameter(byte[] b)
    {
        // Starting from a fresh unit on the channel's base means that a block flagged with bit 5
        // yields this default unit.
        _engineeringUnit = new EngineeringUnit(_channelUnit.Base);

        if (b[0].BitTest(5)) return; // no EU set

        var charCount = b[0] & 0x0F;

        // Capped at 10, the width of the bytes shared with the label.
        if (charCount > 10) charCount = 10;
        _shortDescriptionLength = charCount;

        var data = new byte[_shortDescriptionLength];
        // With a count of 3, the description comes from bytes 1 to 3 and the label from bytes 4 to
        // 10.
        var label = new byte[10 - _shortDescriptionLength];
        Array.Copy(b, 1, data, 0, _shortDescriptionLength);
        Array.Copy(b, _shortDescriptionLength + 1, label, 0, 10 - _shortDescriptionLength);
        // get the strings
        var shortDesc = data.GetParameterString();
        var labelStr = label.GetParameterString();

        // When one of the strings is blank, it takes the other's text, so both end up filled
        // whenever either one is.
        if (string.IsNullOrWhiteSpace(labelStr))
            labelStr = shortDesc;

        else if (string.IsNullOrWhiteSpace(shortDesc))
            shortDesc = labelStr;

        _engineeringUnit.Description = shortDesc;
        if (!string.IsNullOrWhiteSpace(shortDesc))
            Unit.Name = shortDesc;

        _engineeringUnit.Label = labelStr;

        var gain = TranslateValueFromBytes(b, 11);
        // A stored gain of zero is read as 1.
        if (gain == 0) gain = 1;
        _engineeringUnit.Gain = gain;
        _engineeringUnit.Offset = TranslateValueFromBytes(b, 14);
    }

    /// <summary>
    /// The mantissa is 17 bits spread over the three bytes, with its sign in bit 7 of the first
    /// byte. The exponent is in the low 5 bits of the third byte, with its sign in bit 5. For
    /// example, 0x0E 0xA6 0x00 gives 15000 / 10000 = 1.5, and a third byte of 0x22 gives 1.5 ×
    /// 10^-2 = 0.015.
    /// </summary>
    private double TranslateValueFromBytes(byte[] b, int offset)
    {
        int mantissa = (b[offset] & 0x7F) << 16;
        mantissa = mantissa | (b[offset + 1] << 8);
        mantissa = mantissa | (b[offset + 2] & 0xC0);
        mantissa = mantissa >> 6;

        int exponent = b[offset + 2] & 0x1F;

        if (b[offset].BitTest(7))
            mantissa = -mantissa;

        if (b[offset + 2].BitTest(5))
            exponent = -exponent;

        var value = (mantissa / 10000d) * Math.Pow(10, exponent);

        // A value of zero passes unchanged, because Math.Sign(0) is 0.
        if (Math.Abs(value) < 1E-31)
            value = Math.Sign(value) * 1E-31;

        else if (Math.Abs(value) > 9.9999E+31)
            value = Math.Sign(value) * 9.9999E+31;

        return value;
    }

    protected override void TranslateToBytes()
    {
        var bytes = new byte[Length];

        var charCount = 0;
        var descriptionString = string.Empty;
        var labelString = string.Empty;

        var labelLength = 0;

        var gain = 1.0;
        var offset = 0.0;

        // With no unit, the text stays empty, the gain 1 and the offset 0.
        if (Unit is not null)
        {
            Unit.DetermineLabelDescription();
            descriptionString = Unit.ShortDescription;
            labelString = Unit.Label;
            gain = Unit.Gain;
            offset = Unit.Offset;
        }

        // The label is capped at 9 bytes and the description gets the rest. A 6-character label
        // such as "Status" leaves 4 bytes for the description.
        labelLength = Math.Min(9, labelString.Length); // max 9
        charCount = Math.Min(descriptionString.Length, 10 - labelLength); // max 10

        var description = descriptionString.ToParameterBytes(charCount, true);
        var labelArray = labelString.ToParameterBytes(labelLength, true); // label can be 0

        Array.Copy(description, 0, bytes, 1, charCount);
        Array.Copy(labelArray, 0, bytes, charCount + 1, labelLength);

        _shortDescriptionLength = charCount;

        // This keeps the upper nibble of the current byte 0, bit 5 included, so ConfigBytes must
        // already hold a block.
        bytes[0] = (byte)((ConfigBytes[0] & 0xF0) | _shortDescriptionLength); // 0x0F for num of char in Short.

        TranslateValueToBytes(bytes, gain, 11);
        TranslateValueToBytes(bytes, offset, 14);

        ConfigBytes = bytes;
    }

    private void TranslateValueToBytes(byte[] b, double value, int offset)
    {
        value = value.Round(5); // res of ±1.0E-31 to ±9.9999E+31 w/5 sig figs 
        if (Math.Abs(value) < 1E-31)
            value = Math.Sign(value) * 1E-31;

        else if (Math.Abs(value) > 9.9999E+31)
            value = Math.Sign(value) * 9.9999E+31;

        double mantissa = value.GetMantissa();
        double exponent = value.GetExponent();

        // Scaling by 10000 keeps 4 decimal places of the mantissa; the shift by 6 lines it up with
        // the bit layout the decoder reads back.
        var bigMantissa = ((int)Math.Abs(Math.Round(mantissa * 10000)) << 6);

        // keeps a decent resolution while shifting 6 is used to keep 10,000 4 sig figs
        var bigExponent = (int)Math.Abs(exponent);

        b[offset] = (byte)((bigMantissa >> 16) & 0x7F); // first 7 bits, 2 ^ 22 = 4194304
        b[offset + 1] = (byte)(bigMantissa >> 8); // 8 bits
        b[offset + 2] = (byte)((bigMantissa & 0xC0) | (bigExponent & 0x1F)); // 2 bits of mantissa and 5 bits of exponent

        // mantissa sign
        if (mantissa < 0)
            b[offset] = b[offset].BitSet(7);

        // exponent sign
        if (exponent < 0)
            b[offset + 2] = b[offset + 2].BitSet(5);

    }
}
