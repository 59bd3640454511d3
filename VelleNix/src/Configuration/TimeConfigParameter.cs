/*
 * Base for time-valued parameters stored as a tick count plus a fixed offset of 0x010100 in Length
 * bytes. Decoding subtracts the offset, clamps the count and scales it by 86400 divided by the
 * tick rate, and encoding reverses each step. The tick rate is the start-delay rate when positive,
 * otherwise the per-day rate. Endianness decides whether the byte order is reversed on both paths.
 */
using System;
using System.Linq;
using MTCommon.Extensions;
using MTCommon;

namespace VelleNix.Configuration
{
    /// <summary>Configuration Parameter that consists of device time.</summary>
    public abstract class TimeConfigParameter : ConfigurationParameter
    {
        #region Private Members

        private double _time;
        private int _startDelayTicks;
        private int _ticksPerDay;

        #endregion Private Members

        #region Protected Fields

        /// <summary>Endinanness of the TimeConfigParameter.</summary>
        protected Endianness Endian;

        #endregion Protected Fields

        #region Constructor

        internal TimeConfigParameter(string description, int location, int length, Endianness endian, int startDelayTicks, int ticksPerDay)
            : base(description, location, length)
        {
            // This assigns the field directly, so no bytes are built until Value is set or bytes
            // are translated.
            this._time = -1;
            this._startDelayTicks = startDelayTicks;
            this._ticksPerDay = ticksPerDay;
            Endian = endian;
        }

        #endregion Constructor

        #region Protected Members

        /// <summary>Start Delay ticks.</summary>
        protected int StartDelayTicks
        {
            get { return _startDelayTicks; }
            set { _startDelayTicks = value; }
        }

        /// <summary>Ticks Per Day.</summary>
        protected int TicksPerDay
        {
            get { return _ticksPerDay; }
            set { _ticksPerDay = value; }
        }

        #endregion Protected Members

        #region Internal

        /// <summary>Device Time.</summary>
        internal double Value
        {
            // Unlike the other parameters, this setter re-encodes even an unchanged value and
            // raises no change notification.
            get { return _time; }
            set
            {
                _time = value;
                TranslateToBytes();
            }
        }

        #endregion Internal

        #region Methods

        #region Translation Methods

        /// <summary>Translates bytes of length two, three, or four into their time value.</summary>
        /// <param name="bytes">Bytes of Time Value.</param>
        protected override void TranslateToParameter(byte[] bytes)
        {
            // Reverses the passed array in place before reading it.
            if (Endian == Endianness.BigEndian)
                Array.Reverse(bytes);

            int time = bytes.ToInt32();

            time -= 0x010100;

            // Counts 0 and 1 both decode to 0, and anything from 0xED4E01 up caps at 0xED4E00,
            // mirroring the encoder. Example: raw 69392 minus 65792 is 3600, which gives 3600 at
            // 86400 ticks per day, or 7200 at 43200.
            if (time == 1 || time < 0)
                time = 0;
            else if (time >= 0xED4E01)
                time = 0xED4E00;

            int ticksPerDay = _startDelayTicks > 0 ? _startDelayTicks : _ticksPerDay;
            // This writes the field rather than Value, so decoding does not immediately re-encode
            // the bytes.
            _time = ((double)time * (86400.0 / ticksPerDay));
        }

        /// <summary>Converts value to its configuration bytes.</summary>
        protected override void TranslateToBytes()
        {
            int ticksPerDay = _startDelayTicks > 0 ? _startDelayTicks : _ticksPerDay;
            int time = (int)(_time * (ticksPerDay / 86400.0));

            // Zero is encoded as 1, the top of the range as 0xED4E01, and a negative count as 0,
            // before the offset is added.
            if (time == 0)
                time = 1;
            else if (time >= 0xED4E00)
                time = 0xED4E01;
            else if (time < 0)
                time = 0;

            time += 0x010100;

            byte[] value = time.ToByteArray(Length);
            if (Endian == Endianness.BigEndian)
                Array.Reverse(value);

            this.ConfigBytes = value;
        }

        /// <summary>
        /// Start Delay Time
        /// </summary>
        /// <returns>String representation of the Start Delay Time.</returns>
        public override string ToString()
        {
            return Description + ": " + this.Value.ToString() + " ms";
        }

        #endregion Translation Methods

        #endregion Methods
    }
}
