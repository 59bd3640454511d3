using System;
using System.Diagnostics.CodeAnalysis;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Contains the system time on the device
    /// </summary>
    public class SystemTimeConfigParameter : ClockConfigParameter
    {
        #region Fields

        /// <summary>
        /// Raw counts per time unit: stored value = time count × divisor, e.g. 1000 with a divisor
        /// of 256 stores 256000.
        /// </summary>
        private int _divideby;

        #endregion Fields

        #region Constructors

        internal SystemTimeConfigParameter(string description, int index, int length, int divideby)
            : base(description,
                index, length, Endianness.LittleEndian,
                asUTC: false, type: RealTimeClockType.None)
        {
            AssociatedCommand = COMCommand.WriteClock;
            _divideby = divideby;
        }

        #endregion Constructors

        #region Properties
        protected int TimeDivisor
        {
            get { return _divideby; }
        }

        /// <summary>
        /// Gets the accurate representation of the external and internal sys time. USE FOR COMPARING.
        /// </summary>
        internal DateTime ClockAccurate
        {
            get
            {
                var toReturn = Value;

                var parent = Parent;

                if (parent != null)
                {
                    // Only configurations longer than 128 bytes carry the fraction byte at offset
                    // 44, in 1/256 second steps: 128 adds 0.5 s.
                    if (parent.ConfigurationBytes.Length > 128)
                    {
                        toReturn = toReturn.AddSeconds(parent.ConfigurationBytes[44] / 256.0);
                    }
                }

                return toReturn;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Translates from the DateTime to the configuration bytes
        /// </summary>
        protected override void TranslateToBytes()
        {
            // Length 8 selects a 64-bit count; every other length uses 32 bits.
            double tDouble = this.Length == 8 ? this.Value.ToMTInt64() : this.Value.ToMTInt();

            tDouble *= _divideby;

            // BitConverter uses the host byte order, not the Endian passed to the base.
            Byte[] toReturn = this.Length == 8 ? BitConverter.GetBytes((UInt64)tDouble) : BitConverter.GetBytes((uint)tDouble);

            ConfigBytes = toReturn;
        }

        /// <summary>
        /// Converts the stored seconds into the DateTime value.
        /// </summary>
        protected override void TranslateToParameter(Byte[] newConfiguration)
        {
            double tDouble = this.Length == 8 ? BitConverter.ToUInt64(newConfiguration, 0) : BitConverter.ToUInt32(newConfiguration, 0);

            // Floating division keeps any fraction of the scaled count.
            tDouble = (tDouble / _divideby);

            Value = tDouble.ToMTTime();
        }

        #endregion Methods

        /// <summary>
        /// Clones this object
        /// </summary>
        /// <returns>Clone of this</returns>
        internal override ConfigurationParameter Clone()
        {
            var toReturn = new SystemTimeConfigParameter(this.Description, this.Location, this.Length, _divideby);
            toReturn.Update(this.GetConfigClone());
            return toReturn;
        }
    }
}
