/*
 * Abstract parameter that stores a duration in seconds as a double and encodes it as a tick count
 * plus an offset of 65792, written in Length bytes with the chosen endianness. The tick rate is
 * the start-delay tick count when it is positive and TicksPerDay otherwise, so one tick lasts
 * 86400 divided by that rate seconds. On encode, zero ticks are written as 1 and the top of the
 * range as 15552001; decode maps these back to 0 and 15552000. Setting Value re-encodes the bytes
 * without any equality check or notification.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using VelleNix.Properties;
using MTCommon.Extensions;
using MTCommon.Helpers;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Translate to and from a time value in seconds
    /// </summary>
    public abstract class TimeConfigParameter : ConfigurationParameter
    {
        #region Const

        private const int SECONDS_IN_DAY = 86400;

        protected Endianness Endian;

        #endregion Const

        #region Fields

        private double _value;
        private int _startDelayTicks;
        private int _ticksPerDay;

        #endregion Fields

        #region Constructors

        internal TimeConfigParameter(string description, int index, int length, Endianness e, int startDelay,
            int ticksPerDay)
            : base(description, index, length)
        {
            // The field is assigned directly, so nothing is encoded during construction.
            _value = -1;

            _startDelayTicks = startDelay;
            _ticksPerDay = ticksPerDay;
            Endian = e;
        }

        #endregion Constructors

        #region Properties

        protected int StartDelayTicks
        {
            get { return _startDelayTicks; }
            set { _startDelayTicks = value; }
        }

        protected int TicksPerDay
        {
            get { return _ticksPerDay; }
            set { _ticksPerDay = value; }
        }

        internal double Value
        {
            get { return _value; }
            set
            {
                _value = value;
                TranslateToBytes();
            }
        }

        #endregion Properties

        #region Methods

        protected override void TranslateToParameter(Byte[] bytes)
        {
            // The offset equals 65792, and it is subtracted from the raw integer before clamping.
            const int OFFSET = 256 * 256 + 256;

            // Big-endian bytes are reversed so that ToInt32 reads them in the same order as
            // little-endian input.
            if (Endian == Endianness.BigEndian)
                Array.Reverse(bytes);

            int ticks = bytes.ToInt32();

            ticks = ticks - OFFSET;

            // A raw value of 65793 gives 1 tick, which is read as zero. A negative result also
            // becomes zero.
            if (ticks == 1 || ticks < 0)
                ticks = 0;
            else if (ticks >= 15552001)
                ticks = 15552000;

            // For example, with 1440 ticks per day one tick is 60 seconds, so 10 ticks decode to
            // 600 seconds.
            int ticksPerDay = _startDelayTicks;

            if (ticksPerDay <= 0)
                ticksPerDay = TicksPerDay;

            _value = (double)ticks * ((double)SECONDS_IN_DAY / ticksPerDay);
        }

        /// <summary>
        /// Writes the time value to the configuration
        /// </summary>
        protected override void TranslateToBytes()
        {
            int ticksPerDay = _startDelayTicks;

            if (ticksPerDay <= 0)
                ticksPerDay = TicksPerDay;

            // With 1440 ticks per day, 600 seconds gives 600 × 1440 / 86400 = 10 ticks. The cast
            // truncates toward zero.
            int value = (int)(_value * ((double)ticksPerDay / SECONDS_IN_DAY));

            // The zero case is tested first. The initial value of -1 seconds gives -0.0167 ticks,
            // which truncates to 0 and is therefore written as 1.
            if (value == 0)
                value = 1;
            else if (value >= 15552000)
                value = 15552001;
            else if (value < 0)
                value = 0;

            // The offset is added back, for example 10 ticks becomes 65802.
            value = value + (256 * 256 + 256);

            var toReturn = value.ToByteArray(Length);

            if (Endian == Endianness.BigEndian)
                Array.Reverse(toReturn);

            ConfigBytes = toReturn;
        }

        #endregion Methods

        [SuppressMessage("Microsoft.Maintainability", "CA1308:NormalizeStringsToUppercase",
            Justification = "StringsToUppercase not applicable in this case")]
        public override string ToString()
        {
            // Value is converted to text as stored, so a value that was never set shows as -1.
            return Description + ParameterStrings.Value + Value + " Seconds";
        }
    }
}
