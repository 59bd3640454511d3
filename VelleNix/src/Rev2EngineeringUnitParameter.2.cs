/*
 * Converts a 32-byte engineering-unit block to and from a unit. Gain and offset are floats at byte
 * offsets 3 and 7, the label fills bytes 11–20 and the description fills bytes 21–31. Reading
 * fills a newly created unit; writing builds a fresh buffer that replaces ConfigBytes.
 */
#pragma warning disable 1591
using System;
using System.Text;
using VelleNix.Channels;
using VelleNix.Units;
using MTCommon;

namespace VelleNix
{
    internal class Rev2EngineeringUnitParameter : EngineeringUnitParameter
    {
        /// <summary>
        /// 32 bytes: flags, alarm flag, gain and offset floats, a 10-byte label and an 11-byte description.
        /// </summary>
        internal Rev2EngineeringUnitParameter(int location, Configuration.ConfigParameterCollection parent, Unit channelUnit)
            : base(location, 32, parent, channelUnit)
        {
        }

        protected override void TranslateToParameter(byte[] data)
        {
            _engineeringUnit = new EngineeringUnit(ChannelDisplayUnit.Base);

            // If the 16-bit value at bytes 1–2 is positive, decoding is skipped and the new unit
            // keeps its base settings.
            var alarmTriggered = BitConverter.ToInt16(data, 1);
            if (alarmTriggered <= 0)
            {
                var gain = BitConverter.ToSingle(data, 3).ToDoubleExact();
                // A stored gain of zero is read as 1, so a zeroed block gives unscaled values
                // instead of all zeros.
                if (gain == 0) gain = 1D;

                Unit.Gain = gain;
                Unit.Offset = BitConverter.ToSingle(data, 7).ToDoubleExact();
                Unit.Label = GetStringFromBytes(data, 11, 10);
                Unit.Description = GetStringFromBytes(data, 21, 11);
                if (!string.IsNullOrWhiteSpace(Unit.Description))
                    Unit.Name = Unit.Description;
            }
        }

        protected override void TranslateToBytes()
        {
            var ePar = new byte[Length];

            // When there is no unit, empty text, gain 1 and offset 0 are written; the alarm field
            // is written as 0 in every case.
            var description = string.Empty;
            var label = string.Empty;
            double gain = 1;
            double offset = 0;
            short alarmTriggered = 0;
            if (Unit != null)
            {
                description = Unit.Description;
                label = Unit.Label;
                gain = Unit.Gain;
                offset = Unit.Offset;
            }

            // Text is cut to the field widths, so a 14-character description keeps only its first
            // 11 characters.
            if (description.Length > 11)
                description = description.Substring(0, 11);

            if (label.Length > 10)
                label = label.Substring(0, 10);

            // Byte 0 is copied from the existing config bytes, so the flags stored there survive
            // the rewrite.
            ePar[0] = ConfigBytes[0];
            BitConverter.GetBytes(alarmTriggered).CopyTo(ePar, 1);
            BitConverter.GetBytes((float) gain).CopyTo(ePar, 3);
            BitConverter.GetBytes((float) offset).CopyTo(ePar, 7);
            label.ToParameterBytes(10, false).CopyTo(ePar, 11);
            description.ToParameterBytes(11, false).CopyTo(ePar, 21);

            ConfigBytes = ePar;
        }

        private string GetStringFromBytes(byte[] data, int index, int length)
        {
            var rv = new byte[length];

            Array.Copy(data, index, rv, 0, length);

            return rv.GetParameterString();
        }
    }
}
