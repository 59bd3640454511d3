/*
 * Converts an engineering-unit setting between its packed configuration bytes and an
 * EngineeringUnit object. TranslateToParameter decodes byte 0 (flags plus a nibble that splits the
 * name field), a 10-byte name field at bytes 1 to 10, and two 3-byte decimal floats: gain at byte
 * 11 and offset at byte 14. TranslateToBytes writes the same layout back into ConfigBytes.
 * Changing ChannelDisplayUnit re-decodes the current bytes so the rebuilt unit takes the new base.
 * Both directions share _unitNameLength as the description's share of the name field.
 */
using System;
using MTCommon.Extensions;
using VelleNix.Configuration;
using VelleNix.Channels;
using VelleNix.Units;
using static VelleNix.ConfigConstants;

namespace VelleNix
{
    /// <summary>
    /// Configuration parameter for EngineeringUnit
    /// </summary> 
    internal class EngineeringUnitParameter : TranslatableParameter
    {

        /// <summary>
        /// Number of name-field bytes given to the description, with the label getting the rest of
        /// the 10 bytes; set by both decoding and encoding.
        /// </summary>
        private int _unitNameLength;

        private Unit _channelDisplayUnit;
        private EngineeringUnit _unit;

        internal EngineeringUnitParameter(int id, int length, ConfigParameterCollection hosting, Unit displayUnit)
            : base(id, length)
        {
            _channelDisplayUnit = displayUnit;
            Parent = hosting;
            _UpdateOn = UpdateOn.Start;
        }

        internal Unit ChannelDisplayUnit
        {
            get { return _channelDisplayUnit; }
            set
            {
                // Equal units skip the re-decode, so reassigning the same unit does not discard
                // edits made to Unit since the last decode.
                if (Equals(_channelDisplayUnit, value))
                    return;

                _channelDisplayUnit = value;
                // Rebuilds _unit from the stored bytes so its base follows the new display unit;
                // this replaces the Unit object without raising OnPropertyChanged.
                TranslateToParameter(ConfigBytes);
            }
        }

        public EngineeringUnit Unit
        {
            get { return _unit; }
            set
            {
                // Only a different object raises the change notification; changing the current
                // unit in place raises nothing here.
                if (ReferenceEquals(value, _unit))
                    return;

                _unit = value;
                OnPropertyChanged(Desc.Unit);
            }
        }

        protected override void TranslateToParameter(Byte[] bytes)
        {
            // A fresh unit on the display unit's base is built first, so the early return below
            // still leaves Unit set to a new object.
            _unit = new EngineeringUnit(_channelDisplayUnit.Base);
            // When bit 5 of byte 0 is set, the name, gain and offset fields are not read.
            if (bytes[0].BitTest(5)) //function returns true if 1, false if 0
            {
                return;
            }
            // The low nibble splits the name field: with 4, the description is bytes 1 to 4 and
            // the label is bytes 5 to 10.
            int length = bytes[0] & 0xF;

            // Capping keeps 10 - length non-negative; a nibble of 11 to 15 would otherwise give a
            // negative label array size.
            if (length > 10) //max length
                length = 10;

            _unitNameLength = length;
            //Byte array for parameter string
            Byte[] paramString1 = new Byte[_unitNameLength];
            //Byte array for parameter string
            Byte[] paramString2 = new Byte[10 - _unitNameLength];

            Array.Copy(bytes, 1, paramString1, 0, _unitNameLength);
            Array.Copy(bytes, _unitNameLength + 1, paramString2, 0, 10 - _unitNameLength);

            //get the description and label from the string
            var description = paramString1.GetParameterString();
            var label = paramString2.GetParameterString();

            // An empty side takes the other's text, so one stored string serves as both
            // description and label.
            if (string.IsNullOrWhiteSpace(label))
                label = description;
            else if (string.IsNullOrWhiteSpace(description))
                description = label;

            _unit.Description = description;
            // Unit returns _unit, so this names the unit just built; a blank description leaves
            // the name as it was.
            if (!string.IsNullOrWhiteSpace(description))
                Unit.Name = description;
            _unit.Label = label;

            double gain = TranslateValueFromBytes(bytes, 11);
            // A stored zero decodes as exactly 0, because the clamp multiplies by Math.Sign(0),
            // and it is replaced by a gain of 1.
            if (gain == 0)
                gain = 1;

            _unit.Gain = gain;
            _unit.Offset = TranslateValueFromBytes(bytes, 14);
        }

        //from 3 bytes returns the double value
        private double TranslateValueFromBytes(Byte[] bytes, int index)
        {
            // Decodes a 3-byte decimal float. Bit 7 of the first byte is the mantissa sign. The
            // next 17 bits (7 from the first byte, 8 from the second and the top 2 of the third)
            // are the mantissa in ten-thousandths. Bit 5 of the third byte is the exponent sign,
            // and its low 5 bits are the power of ten. Example: 09 C4 00 gives 0x9C400 >> 6 =
            // 10000, and 10000 / 10000 × 10^0 = 1.0.
            int result, ten, valueMsd, value3;

            valueMsd = (bytes[index] & 0x7F) << 16;
            valueMsd |= bytes[index + 1] << 8;
            valueMsd |= (bytes[index + 2] & 0xC0);

            result = valueMsd >> 6;
            ten = bytes[index + 2] & 0x1F;

            if (bytes[index].BitTest(7)) //if sign flag for mantissa is set
                result = -result;

            if (bytes[index + 2].BitTest(5)) //if sign flag for exponent is set
                ten = -ten;

            // Nonzero magnitudes are then clamped to the range 1e-31 through 99999e27; zero passes
            // through because Math.Sign(0) is 0.
            double returnValue = ((double)result / 10000) * Math.Pow(10, ten);

            //boundry checking
            if (Math.Abs(returnValue) < 1e-31)
                returnValue = Math.Sign(returnValue) * 1e-31;
            else if (Math.Abs(returnValue) > 99999e+27)
                returnValue = Math.Sign(returnValue) * 99999e+27;
            return returnValue;

        }

        protected override void TranslateToBytes()
        {
            // The buffer is freshly zeroed, so every byte not written below stays 0; the layout
            // reaches byte 16.
            Byte[] bytes = new Byte[Length];
            string description = string.Empty, label = string.Empty;
            // Without a Unit, an empty name field, gain 1 and offset 0 are written.
            double gain = 1, offset = 0;

            if (Unit != null)
            {
                Unit.DetermineLabelDescription();
                description = Unit.ShortDescription;
                label = Unit.Label;

                gain = Unit.Gain;
                offset = Unit.Offset;
            }
            // The label keeps up to 9 bytes and the description gets what remains of the 10. With
            // label "degF" and an 11-character description, len2 is 4 and len1 is 6.
            int len2 = Math.Min(9, label.Length);
            int len1 = Math.Min(description.Length, 10 - len2);

            var d = description.ToParameterBytes(len1, true);
            var l = label.ToParameterBytes(len2, true);

            Array.Copy(d, 0, bytes, 1, len1);
            Array.Copy(l, 0, bytes, len1 + 1, len2);

            _unitNameLength = len1;

            // The high nibble, including the bit 5 flag that makes decoding skip these fields, is
            // kept from the current bytes; len1 never exceeds 10, so it fits the low nibble.
            bytes[0] = (byte)((ConfigBytes[0] & 0xF0) | _unitNameLength);


            TranslateValueToBytes(bytes, gain, 11);
            TranslateValueToBytes(bytes, offset, 14);

            ConfigBytes = bytes;
        }

        private void TranslateValueToBytes(byte[] res, double val, int index)
        {
            // The value is rounded through Round(5) and clamped to the same range the decoder
            // enforces before it is packed.
            val = val.Round(5);

            //boundary checking
            if (Math.Abs(val) < 1e-31)
                val = Math.Sign(val) * 1e-31;
            else if (Math.Abs(val) > 99999e+27)
                val = Math.Sign(val) * 99999e+27;

            //get the mantissa/exponent 
            double mant = val.GetMantissa();
            // The mantissa is scaled to ten-thousandths and shifted left 6 so its bits land where
            // the decoder reads them; a mantissa of 1.0 becomes 10000 << 6 = 0x9C400, written as
            // 09 C4 00.
            int man = ((int)Math.Abs(Math.Round(mant * 10000))) << 6;
            double exp = Math.Abs(val.GetExponent());

            res[index] = (byte)((man >> 16) & 0x7f);
            res[index + 1] = (byte)((man >> 8) & 0xff);
            // Only the exponent's magnitude goes into the low 5 bits, masked to 0 through 31; both
            // sign bits are set separately below.
            res[index + 2] = (byte)((man & 0xc0) | ((int)exp & 0x1f));

            //if mantissa is negative, set true--- get the 7th bit and set it
            if (mant < 0)
                res[index] = res[index].BitSet(7);

            //if the exponent is negative, set true
            if (val.GetExponent() < 0)
                res[index + 2] = res[index + 2].BitSet(5);   //set bit5 to true
        }
    }
}
