/*
 * Serves as a base for parameters that hold one integer, encoded to Length bytes in a chosen byte
 * order. The constructor sets Value to -1 before Endian is assigned, so that first encoding runs
 * with Endian still at its default.
 */
namespace VelleNix.Configuration
{
    using MTCommon.Extensions;
    using MTCommon;

    public abstract class GenericIntConfigParameter : ConfigurationParameter
    {
        #region Fields

        private int _value;

        #endregion Fields

        #region Constructors

        internal GenericIntConfigParameter(string nameResource, int location, int length, Endianness endianness)
            : base(nameResource, location, length)
        {
            Value = -1;
            Endian = endianness;
        }

        #endregion Constructors

        #region Properties

        protected Endianness Endian;

        public int Value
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

        #endregion Properties

        #region Methods

        protected override void TranslateToParameter(byte[] newConfiguration)
        {
            byte[] data = newConfiguration;
            if (Endian == VelleNix.Endianness.BigEndian)
            {
                // Array.Reverse works in place, so the array passed in is left reversed after
                // decoding.
                System.Array.Reverse(data);
            }
            Value = data.ToInt32();
        }

        protected override void TranslateToBytes()
        {
            byte[] data = Value.ToByteArray(this.Length);

            if (Endian == VelleNix.Endianness.BigEndian)
            {
                System.Array.Reverse(data);
            }

            ConfigBytes = data;
        }

        public override string ToString()
        {
            // The "G4" format keeps four significant digits, so 123456 prints as 1.235E+05.
            return Description + ": " + Value.ToString("G4");
        }

        #endregion Methods
    }
}
