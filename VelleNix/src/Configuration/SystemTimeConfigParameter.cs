using System;
using System.Text;
using MTCommon.Extensions;

namespace VelleNix.Configuration
{
    public class SystemTimeConfigParameter : ClockConfigParameter
    {
        /// <summary>
        /// A clock of whole seconds in four bytes, as the wireless manager keeps it.
        /// </summary>
        internal SystemTimeConfigParameter(int location)
            : this("System Time", location, 4, 1)
        {
        }

        #region Constructor

        /// <summary>
        /// Always little-endian. The stored count is the time value multiplied by divisor.
        /// </summary>
        internal SystemTimeConfigParameter(string description, int location, int length, int divisor)
        : base(description, location, length, Endianness.LittleEndian, false, RealTimeClockType.None)
        {
            this.AssociatedCommand = COMCommand.WriteClock;
            this.TimeDivisor = divisor;
        }
        #endregion Constructor

        #region Protected Members

        /// <summary>Time Divisor (Right).</summary>
        protected int TimeDivisor { get; private set; }

        #endregion Protected Members

        #region Internal

        /// <summary>Clock value including the fraction of a second held in the configuration.</summary>
        internal DateTime ClockAccurate
        {
            get
            {
                DateTime clock = Value;
                ConfigParameterCollection parent = Parent;
                // A fraction-of-second byte at offset 44 exists only in configurations longer than
                // 128 bytes. It counts 1/256 s, so a value of 128 adds half a second.
                if (parent != null && parent.ConfigurationBytes.Length > 128)
                    clock = clock.AddSeconds(parent.ConfigurationBytes[44] / 256d);
                return clock;
            }
        }

        #endregion Internal

        #region Methods

        #region Translation Methods

        /// <summary>Translate Time to its set of configuration bytes.</summary>
        protected override void TranslateToBytes()
        {
            // 8-byte fields use the 64-bit time form, others the 32-bit form. Example: with
            // divisor 4, a time value of 1000 is stored as 4000.
            double mttime = (Length == 8 ? Value.ToMTInt64() : Value.ToMTInt());
            mttime *= TimeDivisor;
            byte[] clock = Length == 8 ? BitConverter.GetBytes((UInt64)mttime) : BitConverter.GetBytes((UInt32)mttime);

            // A 5-byte clock keeps its fraction-of-second byte after the four time bytes.
            CopyToConfig(clock, 0, clock.Length);
        }

        /// <summary>Translate bytes to DateTime object.</summary>
        /// <param name="newConfiguration">Bytes of the device time.</param>
        protected override void TranslateToParameter(byte[] newConfiguration)
        {
            // No byte reversal here, since this parameter is always little-endian.
            double mttime = Length == 8 ? BitConverter.ToUInt64(newConfiguration, 0) : (double)BitConverter.ToUInt32(newConfiguration, 0);
            mttime /= TimeDivisor;

            Value = Extensions.ToMTTime(mttime);
        }

        #endregion Translation Methods

        #region Clone Methods

        internal override ConfigurationParameter Clone()
        {
            var _clone = new SystemTimeConfigParameter(this.Description, this.Location, this.Length, this.TimeDivisor);
            _clone.Update(this.GetConfigClone());
            return _clone;
        }

        #endregion Clone Methods

        #endregion Methods
    }
}
