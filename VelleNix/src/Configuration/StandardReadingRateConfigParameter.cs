/*
 * Keeps a one-byte reading-rate setting as an int that is checked against an enum type supplied at
 * construction. Bytes read from the device are looked up in that enum, and undefined codes become
 * -1. Setting Value rebuilds the single configuration byte and writes 0 for any undefined value.
 * ToString prints the enum member's name.
 */
using System;
using VelleNix.Properties;

namespace VelleNix.Configuration
{
    internal class StandardReadingRateConfigParameter : ConfigurationParameter
    {
        #region Private Members

        private int _rate;
        private Type _rateType;

        #endregion Private Members

        #region Constructor

        internal StandardReadingRateConfigParameter(int location, Type rateType)
            : base("Standard Reading Rate", location, 1)
        {
            this._rateType = rateType;
            this.AssociatedCommand = COMCommand.WriteReadingRate;
            this._UpdateOn = UpdateOn.Configuration;
        }

        #endregion Constructor

        #region Methods

        /// <summary>Value expressed as an enum in reading rate.</summary>
        public int Value
        {
            get { return _rate; }
            set
            {
                // This skips retranslation when the value is unchanged. The field starts at 0, so
                // assigning 0 first leaves ConfigBytes untouched.
                if (value == _rate)
                    return;
                _rate = value;
                TranslateToBytes();
                OnPropertyChanged("Value");
            }
        }

        internal Type EnumType { get { return _rateType; } }

        #region Translation Methods

        /// <summary>Translates bytes of length one to specific reading rate enum.</summary>
        /// <param name="b">Byte to be translated to a reading rate.</param>
        protected override void TranslateToParameter(byte[] b)
        {
            // Example: byte 200 with no matching enum member becomes -1, and the Value setter then
            // stores {0} as the configuration byte.
            int readingRate = b[0];

            if (!Enum.IsDefined(_rateType, readingRate))
                readingRate = -1;

            Value = readingRate;
        }

        /// <summary>Translate current reading rate to its configuration byte.</summary>
        protected override void TranslateToBytes()
        {
            byte ratebyte;
            if (!Enum.IsDefined(EnumType, Value))
                ratebyte = 0;
            else
                ratebyte = (byte)Value;

            this.ConfigBytes = new byte[] { ratebyte };
        }

        #endregion Translation Methods

        #region Clone Methods

        internal override ConfigurationParameter Clone()
        {
            var _clone = new StandardReadingRateConfigParameter(this.Location, this._rateType);
            _clone.Update(this.GetConfigClone());
            return _clone;
        }

        #endregion Clone Methods

        /// <summary>Standard Reading Rate.</summary>
        public override string ToString()
        {
            // Enum.GetName returns null for -1 or any other undefined value, so only the
            // description and a space are printed.
            return Description + " " + Enum.GetName(_rateType, Value);
        }

        #endregion Methods
    }
}
