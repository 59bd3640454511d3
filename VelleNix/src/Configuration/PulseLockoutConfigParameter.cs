using System;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Handles pulse lockout value that is config parameter on Eltie/MR 140 devices.
    /// </summary>
    internal class PulseLockoutConfigParameter : ConfigurationParameter
    {
        /// <summary>
        /// Resolution that each byte represents.
        /// </summary>
        private double _resolution;

        /// <summary>
        /// The value that the parameter represents.
        /// </summary>
        private double _value;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="loc">Location of pulse lockout config.</param>
        /// <param name="length">Number of bytes that this parameter is.</param>
        /// <param name="resolution">Resolution that each byte represents of this parameter.</param>
        internal PulseLockoutConfigParameter(int loc, int length, double resolution)
            : base(nameof(PulseLockoutConfigParameter), loc, length)
        {
            Value = -1; // initialized to bogus value so original value is saved after first write
            _resolution = resolution;
            AssociatedCommand = COMCommand.WriteRTDType;
            _UpdateOn = UpdateOn.Configuration;
        }

        /// <summary>
        /// Pulse lockout value
        /// </summary>
        public double Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Equal values return early, so no bytes are rebuilt and no change notification is
                // raised.
                if (value == _value)
                {
                    return;
                }
                
                _value = value;
                TranslateToBytes();
                OnPropertyChanged(nameof(Value));
            }
        }

        /// <summary>
        /// Changes device bytes into config value
        /// </summary>
        /// <param name="bytes">Bytes from device, or to device</param>
        protected override void TranslateToParameter(byte[] bytes)
        {
            // Only the first byte carries the value. A byte is 0 to 255, so the upper clamp caps
            // 251 to 255 at 250.
            int val = bytes[0];

            if (val < 0)
                val = 0;
            else if(val > 250)
                val = 250;

            // Example: byte 20 with resolution 0.5 gives 10.0.
            Value = val * _resolution;
        }

        /// <summary>
        /// Changes config value to device bytes
        /// </summary>
        protected override void TranslateToBytes()
        {
            // Example: 10.3 / 0.5 = 20.6, which rounds to 21. An out-of-range Value is clamped
            // only in the bytes, so 200 at resolution 0.5 writes 250 while Value stays 200.
            int val = (int)Math.Round(Value / _resolution);

            if (val < 0)
                val = 0;
            else if (val > 250)
                val = 250;

            // Any bytes after the first stay zero.
            byte[] bytes = new byte[Length];

            bytes[0] = (byte)val;

            ConfigBytes = bytes;
        }

        /// <summary>
        /// Makes a copy of this parameter
        /// </summary>
        /// <returns></returns>
        internal override ConfigurationParameter Clone()
        {
            PulseLockoutConfigParameter clone = new PulseLockoutConfigParameter(Location, Length, _resolution);
            clone.Update(GetConfigClone());
            return clone;
        }
    }
}
