/*
 * Maps a 53-byte channel record to an engineering unit and back. TranslateToParameter reads the
 * enable flag, gain, offset, description and label from fixed offsets and builds a new
 * EngineeringUnit tied to the channel's display unit. TranslateToBytes writes the current Unit and
 * IsEnabled back into the same offsets: 0 flags, 1 gain, 5 offset, 9 description, 45 label.
 * Because both methods hard-code that layout, a change to one offset has to be made in both.
 */
using VelleNix.Communications.OctPro;
using MTCommon.Extensions;
using System;

namespace VelleNix.Configuration.OctPro
{
    internal class OctProEngineeringUnitConfigParameter : EngineeringUnitParameter
    {
        /// <summary>
        /// 53 bytes: flags, gain and offset floats, a 36-byte description and an 8-byte label.
        /// </summary>
        internal OctProEngineeringUnitConfigParameter(int location, ConfigParameterCollection parent, VelleNix.Units.Unit channelUnit)
            : base(location, 53, parent, channelUnit)
        {
        }

        private bool _isEnabled;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            // The change notification is raised only when the value really changes, so decoding a
            // record with the same enable bit fires no event for this property.
            set
            {
                if (_isEnabled == value)
                {
                    return;
                }

                _isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        protected override void TranslateToParameter(byte[] b)
        {
            IsEnabled = b[0].BitTest(0);
            var gain = BitConverter.ToSingle(b, 1).ToDoubleExact();
            var offset = BitConverter.ToSingle(b, 5).ToDoubleExact();
            var description = b.ToASCIIString(9, 36);
            var label = b.ToASCIIString(45, 8);

            VelleNix.Units.EngineeringUnit eng = new VelleNix.Units.EngineeringUnit(false);
            if (ChannelDisplayUnit != null)
            {
                eng.ReferenceUnit = ChannelDisplayUnit;
            }
            // A stored gain of zero is read as 1, so an all-zero record decodes as gain 1 and
            // offset 0 rather than as a zero gain.
            if (gain == 0)
                gain = 1;
            eng.Gain = gain;
            eng.Offset = offset;
            eng.Description = description;
            eng.Label = label;
            // With a blank or whitespace description the unit keeps whatever name EngineeringUnit
            // starts with.
            if (!string.IsNullOrWhiteSpace(description))
                eng.Name = description;
            Unit = eng;
        }

        protected override void TranslateToBytes()
        {
            var bytes = new byte[Length];
            // These defaults are what gets written when no Unit is set: gain 1, offset 0 and empty
            // description and label.
            var gain = 1.0f;
            var offset = 0.0f;
            string description = string.Empty;
            string label = string.Empty;

            if (Unit != null)
            {
                // Gain and offset are narrowed to float for their four-byte slots, so for example
                // a gain of 0.1 is stored as the nearest float, not exactly 0.1.
                gain = (float)Unit.Gain;
                offset = (float)Unit.Offset;
                description = Unit.Description;
                label = Unit.Label;
            }

            byte[] gainBytes = BitConverter.GetBytes(gain);
            byte[] offsetBytes = BitConverter.GetBytes(offset);
            byte[] descriptionBytes = description.ToNullTerminatedBytes(36);
            byte[] labelBytes = label.ToNullTerminatedBytes(8);

            // The array starts zeroed, so bit 0 is the only flag bit that can end up set in byte
            // 0.
            bytes[0] = bytes[0].BitSet(0, IsEnabled);
            gainBytes.CopyTo(bytes, 1);
            offsetBytes.CopyTo(bytes, 5);
            descriptionBytes.CopyTo(bytes, 9);
            labelBytes.CopyTo(bytes, 45);

            ConfigBytes = bytes;
        }
    }
}
