/*
 * Holds a one-byte reading-rate code that is checked against an enum type given at construction
 * rather than a fixed enum. Setting Value re-encodes the byte through TranslateToBytes and then
 * raises PropertyChanged. Incoming bytes pass through TranslateToParameter, which turns undefined
 * codes into -1. Clone builds a new instance with the same location and enum type, then replays a
 * copy of the current bytes through Update.
 */
using System;
using MTCommon.Scripting;
using VelleNix.Properties;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Enumeration for reading rates.
    /// </summary>
    internal class StandardReadingRateConfigParameter : ConfigurationParameter
    {
        #region Fields

        private int _readingRateSeconds;
        /// <summary>
        /// The enum type is assigned only in the constructor and is used both to validate codes and
        /// to name the value in ToString.
        /// </summary>
        private readonly Type _readingRateTypes;

        #endregion Fields

        internal StandardReadingRateConfigParameter(int index, Type readingRateTypes)
            : base(DefaultGroup, index, 1)
        {
            _readingRateTypes = readingRateTypes;
            AssociatedCommand = COMCommand.WriteReadingRate;
            _UpdateOn = UpdateOn.Configuration;
        }

        #region Properties

        #region Public

        /// <summary>
        /// Gets or sets the enum reading rate value of the device.
        /// </summary>
        [MTSerialized]
        public int Value
        {
            get { return _readingRateSeconds; }
            set
            {
                // An equal value returns early, so there is no re-encoding and no PropertyChanged
                // event.
                if (value == _readingRateSeconds)
                    return;

                _readingRateSeconds = value;

                // The bytes are encoded before listeners are notified, so handlers already see the
                // new ConfigBytes.
                TranslateToBytes();

                OnPropertyChanged(nameof(Value));
            }
        }

        #endregion Public

        #region Internal

        /// <summary>
        /// ReadingRateTypes enum based on the device model
        /// </summary>
        internal Type EnumType
        {
            get { return _readingRateTypes; }
        }

        #endregion Internal

        #endregion Properties

        #region Overrides

        protected override void TranslateToParameter(byte[] bytes)
        {
            int enumValue = bytes[0];

            // An undefined code, for example 200 when the enum has no 200, becomes -1. If -1
            // differs from the current value, the setter then calls TranslateToBytes, which writes
            // 0 back.
            if (!Enum.IsDefined(_readingRateTypes, enumValue))
                enumValue = -1;

            this.Value = enumValue;
        }

        protected override void TranslateToBytes()
        {
            byte enumValue = 0;

            // Undefined values, including -1, are written as 0. A defined value is cast to byte,
            // so only its low eight bits are kept.
            if (Enum.IsDefined(EnumType, this.Value))
                enumValue = (byte)this.Value;

            ConfigBytes = new byte[] { enumValue };
        }

        #endregion Overrides

        #region Methods

        internal override ConfigurationParameter Clone()
        {
            var newRate = new StandardReadingRateConfigParameter(Location, _readingRateTypes);
            newRate.Update(GetConfigClone());
            return newRate;
        }

        public override string ToString()
        {
            // Enum.GetName returns null for an undefined value such as -1, and concatenation
            // treats that null as empty, so no name appears after the prefix.
            return this.Description + ParameterStrings.Value + Enum.GetName(_readingRateTypes, Value);
        }

        #endregion Methods
    }
}
