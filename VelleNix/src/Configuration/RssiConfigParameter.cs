/*
 * Converts a raw signed signal-strength byte into a 0–255 value; encoding does nothing and the
 * update mode is Never.
 */
namespace VelleNix.Configuration
{
    internal class RssiConfigParameter : UInt8ConfigParameter
    {
        private sbyte _raw;

        internal RssiConfigParameter(int location) : base("RSSI", location)
        {
            _UpdateOn = UpdateOn.Never;
        }

        internal sbyte Raw
        {
            get => _raw;
            set => _raw = value;
        }

        internal override ConfigurationParameter Clone()
        {
            var clone = new RssiConfigParameter(Location);
            clone.Update(GetConfigClone());
            return clone;
        }

        protected override void TranslateToParameter(byte[] bytes)
        {
            // The byte is reinterpreted as signed, so 0xB5 becomes -75.
            Raw = (sbyte)bytes[0];

            if (Raw <= -100)
            {
                Value = 0;
            }
            else if (Raw >= -50)
            {
                Value = 255;
            }
            else
            {
                // Maps -100..-50 linearly onto 0..255 using integer math; e.g. -75 gives 25 * 2 *
                // 255 / 100 = 127.
                Value = (byte)((Raw + 100) * 2 * 255 / 100);
            }
        }

        protected override void TranslateToBytes()
        {
            // No translation to save
        }
    }
}
