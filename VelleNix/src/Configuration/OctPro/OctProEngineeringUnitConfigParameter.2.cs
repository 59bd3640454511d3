/*
 * Maps an engineering unit to and from a fixed record. Bit 0 of byte 0 is the enable flag, bytes
 * 1–4 hold a float gain and bytes 5–8 a float offset, followed by a 36-byte description from byte
 * 9 and an 8-byte label from byte 45. TranslateToParameter builds a fresh EngineeringUnit from
 * such a record, and TranslateToBytes writes Unit and IsEnabled back into an array of Length
 * bytes.
 */
using VelleNix.Units;
using System;
using MTCommon.Extensions;
using System.Collections.Generic;
using VelleNix.Communications.OctPro;

namespace VelleNix.Configuration.OctPro
{
    /// <summary>
    /// Configuration parameter for <see cref="EngineeringUnit"/>s associated with OctPro devices.
    /// </summary>
    internal class OctProEngineeringUnitConfigParameter : EngineeringUnitParameter
    {
        #region Locals
        private bool _enabled;
        public bool IsEnabled
        {
            get => _enabled;
            set
            {
                // An unchanged value raises no change notification.
                if (_enabled == value)
                    return;

                _enabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }
        #endregion

        #region Methods
        protected override void TranslateToParameter(byte[] b)
        {
            IsEnabled = b[0].BitTest(0);
            
            var unit = new EngineeringUnit(false);
            if (ChannelDisplayUnit != null)
                unit.ReferenceUnit = ChannelDisplayUnit;

            var gain = BitConverter.ToSingle(b, 1).ToDoubleExact();
            // A zero gain, as in an all-zero record, is read as 1, so such a record decodes to
            // gain 1 and offset 0.
            if (gain == 0)
                gain = 1;

            var offset = BitConverter.ToSingle(b, 5).ToDoubleExact();
            var desc = b.ToASCIIString(9, 36);
            var label = b.ToASCIIString(45, 8);

            unit.Gain = gain;
            unit.Offset = offset;
            unit.Description = desc;
            unit.Label = label;
            // A blank description leaves the unit's name as its constructor set it.
            if (!string.IsNullOrWhiteSpace(desc))
                unit.Name = desc;

            Unit = unit;
        }

        protected override void TranslateToBytes()
        {
            // The array is fresh, so the other seven bits of byte 0 and any bytes not written
            // below stay zero.
            var result = new byte[Length];

            // With no Unit, the record gets gain 1, offset 0 and empty text.
            float gain = 1;
            float offset = 0;
            string name = string.Empty;
            string label = string.Empty;

            if (Unit != null)
            {
                // Doubles narrow to float here, so precision beyond a float is lost on the way
                // out.
                gain = (float)Unit.Gain;
                offset = (float)Unit.Offset;
                name = Unit.Description;
                label = Unit.Label;
            }

            var gainBytes = BitConverter.GetBytes(gain);
            var offsetBytes = BitConverter.GetBytes(offset);

            var descBytes = name.ToNullTerminatedBytes(36);
            var labelBytes = label.ToNullTerminatedBytes(8);

            result[0] = result[0].BitSet(0, IsEnabled);
            gainBytes.CopyTo(result, 1);
            offsetBytes.CopyTo(result, 5);
            descBytes.CopyTo(result, 9);
            labelBytes.CopyTo(result, 45);

            ConfigBytes = result;
        }
        #endregion
    }
}
