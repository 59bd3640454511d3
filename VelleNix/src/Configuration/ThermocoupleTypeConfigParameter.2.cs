/*
 * Holds a one-byte thermocouple type. Decoding maps any code that ThermocoupleTypes does not
 * define, or any code above 8, to 0. Encoding maps undefined enum values to 0. The limitedSetting
 * flag is stored so that clones receive the same value.
 */
using System;
using VelleNix.Properties;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Represents the thermocouple type parameter
    /// </summary>
    internal class ThermocoupleTypeConfigParameter : ConfigurationParameter
    {
        #region Fields
        /// <summary>
        /// This field is read only in Clone and plays no part in translation.
        /// </summary>
        private bool _limitedSetting;
        private ThermocoupleTypes _value;
        #endregion Fields

        internal ThermocoupleTypeConfigParameter(int index, bool limitedSetting)
            : base(DefaultGroup, index, 1)
        {
            Value = ThermocoupleTypes.None;
            AssociatedCommand = COMCommand.WriteRTDType;
            _limitedSetting = limitedSetting;
            _UpdateOn = UpdateOn.Configuration;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the enum thermocouple value of the device.
        /// </summary>
        [MTSerialized]
        public ThermocoupleTypes Value
        {
            get { return _value; }
            set
            {
                if (value == _value)
                    return;

                _value = value;

                TranslateToBytes();

                OnPropertyChanged(nameof(Value));
            }
        }

        #endregion Properties

        #region Overrides

        protected override void TranslateToParameter(Byte[] bytes)
        {
            // The limit of 8 is fixed, so a code above 8 is rejected even when the enum defines
            // it.
            int limitedIndex = 8;

            byte val = bytes[0];

            // Both tests read bytes[0]. For example, byte 9 fails the limit and is decoded as the
            // value cast from 0.
            if (!Enum.IsDefined(typeof(ThermocoupleTypes), (int)bytes[0]) || bytes[0] > limitedIndex)
                val = (byte)0;

            Value = (ThermocoupleTypes)val;
        }

        protected override void TranslateToBytes()
        {
            int val = (int)Value;

            // An out-of-range value cast into the enum is written as byte 0.
            if (!Enum.IsDefined(typeof(ThermocoupleTypes), val))
                val = 0;

            ConfigBytes = new byte[] { (byte)val };
        }

        #endregion Overrides

        internal override ConfigurationParameter Clone()
        {
            // Location and _limitedSetting rebuild the same layout, and Update then replays a copy
            // of this parameter's bytes.
            var newType = new ThermocoupleTypeConfigParameter(Location, _limitedSetting);
            newType.Update(GetConfigClone());
            return newType;
        }

        /// <summary>
        /// ToString
        /// </summary>
        public override string ToString()
        {
            ThermocoupleTypes value = Value;
            return Description + ParameterStrings.Value + value.ToString();
        }
    }
}
