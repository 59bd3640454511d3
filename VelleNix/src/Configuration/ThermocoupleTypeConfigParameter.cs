/*
 * Maps a one-byte thermocouple code to a ThermocoupleTypes value and back, tied to WriteRTDType
 * and updated with the configuration. Reading accepts a byte only when it is a defined enum member
 * no greater than 8, otherwise it uses code 0. Writing likewise replaces any undefined value with
 * 0. The Celsius flag plays no part in translation and is only carried into clones.
 */
using System;
using VelleNix.Properties;

namespace VelleNix.Configuration
{
    internal class ThermocoupleTypeConfigParameter : ConfigurationParameter
    {
        #region Private Members

        private bool _celsiusEnabled;
        private ThermocoupleTypes _thermocoupleType;

        #endregion Private Members

        #region Constructor

        internal ThermocoupleTypeConfigParameter(int location, bool celsiusEnabled)
            : base("Thermocouple Type", location, 1)
        {
            // The setter returns early when the new value equals the field's default. If None is
            // the enum's zero value, no configuration bytes are produced here.
            this.Value = ThermocoupleTypes.None;
            this.AssociatedCommand = COMCommand.WriteRTDType;
            this._celsiusEnabled = celsiusEnabled;
            this._UpdateOn = UpdateOn.Configuration;
        }

        #endregion Constructor

        #region Changing RTD Related members

        /// <summary>Value expressed in Thermocouple Types.</summary>
        public ThermocoupleTypes Value
        {
            get { return _thermocoupleType; }
            set
            {
                if (value == _thermocoupleType)
                    return;
                _thermocoupleType = value;
                TranslateToBytes();
                OnPropertyChanged("Value");
            }
        }

        #endregion Changing RTD Related members

        #region Methods

        #region Translation Methods

        /// <summary>Translate through ThermocoupleType the specific bytes received for the associated device.</summary>
        /// <param name="b">byte to translate into thermocouple type</param>
        protected override void TranslateToParameter(byte[] b)
        {
            int maxLength = 8;

            byte thermocouple = b[0];

            // Example: byte 3, if defined, gives type 3. Byte 9, or an undefined byte such as 200,
            // falls back to 0, which is cast without checking whether 0 is itself defined.
            if (!Enum.IsDefined(typeof(ThermocoupleTypes), (int)b[0]) || b[0] > maxLength)
                thermocouple = 0;

            Value = (ThermocoupleTypes)thermocouple;
        }

        /// <summary>Translate RTD updated parameter to its set of bytes.</summary>
        protected override void TranslateToBytes()
        {
            int newType = (int)Value;

            // This guards against values cast from arbitrary ints, so ConfigBytes holds either a
            // defined code or 0.
            if (!Enum.IsDefined(typeof(ThermocoupleTypes), newType))
                newType = 0;

            ConfigBytes = new byte[] { (byte)newType };
        }

        #endregion Translation Methods

        #region Clone Methods

        internal override ConfigurationParameter Clone()
        {
            var _clone = new ThermocoupleTypeConfigParameter(this.Location, this._celsiusEnabled);
            _clone.Update(this.GetConfigClone());
            return _clone;
        }

        #endregion Clone Methods

        /// <summary>
        /// Thermocouple Type
        /// </summary>
        /// <returns>String representation of the Thermocouple Type.</returns>
        public override string ToString()
        {
            return Description + ": " + Value.ToString();
        }

        #endregion Methods
    }
}
