/*
 * Converts a reading rate in seconds to and from a four-byte field. Bytes 0 to 2 hold a 24-bit
 * count with the least significant byte first, and byte 3 holds a units byte. A units value of 2
 * means the count is the reciprocal of the rate, which lets rates under one second be stored.
 * Decoding assigns Value, and the Value setter re-encodes straight away.
 */
namespace VelleNix.Configuration
{
    using MTCommon;
    using System;

    /// <summary>
    /// Class defining the Extended Reading Rate Configuration
    /// </summary>
    internal class ExtendedReadingRateConfigParameter : ConfigurationParameter
    {
        #region Fields
        private double _value;
        #endregion

        #region Constructors

        internal ExtendedReadingRateConfigParameter(string nameResource, int pLocation, COMCommand command) : base(nameResource, pLocation, 4)
        {
            AssociatedCommand = command;
            _UpdateOn = UpdateOn.Configuration;
        }
        internal ExtendedReadingRateConfigParameter(int pLocation) : base("ReadingRate".RetValRes(), pLocation, 4)
        {
            AssociatedCommand = COMCommand.WriteReadingRate;
            _UpdateOn = UpdateOn.Configuration;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Time in seconds that the device should log, or acquire, a reading.
        /// </summary>
        public double Value
        {
            get { return this._value; }
            set
            {
                if (value == this._value) { return; }
                this._value = value;
                TranslateToBytes();

                OnPropertyChanged("Value");
            }
        }

        #endregion

        #region Methods

        protected override void TranslateToParameter(byte[] configBytes)
        {
            // Builds the count with the least significant byte first; for example, bytes 0x10,
            // 0x0E, 0x00 give 3600.
            double value = configBytes[0] | (configBytes[1] << 8) | (configBytes[2] << 16);
            if (configBytes[3] == (byte)2)
            {
                // With units 2 the count is inverted, so a count of 4 decodes to 0.25 seconds.
                value = 1.0 / (double)value;
            }
            Value = value;
        }

        protected override void TranslateToBytes()
        {
            byte[] bytes = new byte[Length];
            byte units = 0;
            int value = 0;
            
            // A sub-second rate stores its reciprocal truncated to an int, so 0.25 gives units 2
            // with a count of 4, but 0.3 gives a count of 3, which decodes back as 0.333. A Value
            // of 0 gives an infinite reciprocal, which is clamped to int.MaxValue and then zeroed
            // by the range check below.
            if (Value < 1)
            {
                units = (byte)2;
                value = (int)Math.Min(1.0 / Value, (int.MaxValue));
            }
            else
            {
                value = (int)Math.Min(Value, (int.MaxValue));
            }

            // Any count outside 1 to 16777215, the 24-bit range, is written as 0; negative rates
            // also end up here.
            if (value < 1 || value > 16777215)
            {
                value = 0;
            }

            bytes[3] = units;
            bytes[2] = (byte)(value >> 16);
            bytes[1] = (byte)(value >> 8);
            bytes[0] = (byte)value;
            ConfigBytes = bytes;
        }

        internal override ConfigurationParameter Clone()
        {
            var clone = new ExtendedReadingRateConfigParameter(_descriptionResource, Location, AssociatedCommand);
            clone.Update(GetConfigClone());
            return clone;
        }

        public override string ToString()
        {
            var info = new Device.ReadingRateInfo(Value);
            return Description + ": " + info;
        }

        #endregion
    }
}
