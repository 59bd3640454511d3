using VelleNix.Channels;
using MTCommon.Extensions;
using System;
using VelleNix.Properties;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Represents the pulse lockout of a device 
    /// </summary>
    internal class PulseLockoutConfigParameter : ConfigurationParameter
    {
        /// <summary>
        /// Value for the timebase of the Pulse Lockout transmit in seconds
        /// </summary>
        private double _pulseTransmitValue;

        /// <summary>
        /// The value of the time lockout in seconds
        /// </summary>
        private double _value;

        /// <summary>
        /// Creates a pulse lockout with the specified location, length and pulse transmit value.
        /// </summary>
        internal PulseLockoutConfigParameter(int location, int length, double pulseTransmitValue)
            : base("PulseLockout", location, length)
        {
            Value = -1;
            _pulseTransmitValue = pulseTransmitValue;
            AssociatedCommand = COMCommand.WriteRTDType;
            _UpdateOn = UpdateOn.Configuration;
        }

        /// <summary>
        /// Gets or sets the time of the pulse lockout in seconds
        /// </summary>
        public double Value
        {
            get { return _value; }
            set
            {
                // no change
                if (value == _value)
                    return;

                _value = value;
                TranslateToBytes();
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Updates the ConfigurationParameter to the settings of byteArray
        /// </summary>
        protected override void TranslateToParameter(byte[] byteArray)
        {
            // Only the first byte carries the lockout count. It is a byte, so the count is 0–255,
            // and 251–255 decode as 250. Example: count 10 with a pulse transmit value of 0.5
            // gives 5 s.
            int sCount = byteArray[0];

            if (sCount < 0)
            {
                sCount = 0;
            }
            else if (sCount > 250)
            {
                sCount = 250;
            }

            // Assigning through Value re-encodes the bytes and raises change notification only if
            // the decoded time differs.
            Value = (sCount * _pulseTransmitValue);
        }

        /// <summary>
        /// Updates the byteArray to the settings in the ConfigurationParameter
        /// </summary>
        protected override void TranslateToBytes()
        {
            // Example: 5.3 s / 0.5 = 10.6, which rounds to 11 and reads back as 5.5 s. Math.Round
            // rounds halves to even, so 2.5 becomes 2.
            int sCount = (int)Math.Round(Value / _pulseTransmitValue);

            if (sCount < 0)
            {
                sCount = 0;
            }
            else if (sCount > 250)
            {
                sCount = 250;
            }

            // Bytes after the first are always written as zero.
            byte[] bytes = new byte[Length];
            bytes[0] = (byte)sCount;

            ConfigBytes = bytes;
        }

        /// <summary>
        /// Returns a copy of the Pulse Lockout.
        /// </summary>
        /// <returns>A copy of the Pulse Lockout.</returns>
        internal override ConfigurationParameter Clone()
        {
            int locationClone = this.Location;
            int lengthClone = this.Length;

            // The constructor sets Value to -1, and Update then restores the state from the copied
            // bytes.
            PulseLockoutConfigParameter clone = new PulseLockoutConfigParameter(locationClone, lengthClone, this._pulseTransmitValue);
            clone.Update(this.GetConfigClone());
            return clone;
        }
    }
}
