/*
 * Holds one date-time configuration value and keeps it in step with its raw bytes. Setting Value
 * re-encodes it into ConfigBytes through the ToBytes extension. Incoming bytes are decoded through
 * ToDateTime. Both directions use the event-clock flag, endianness and clock type given at
 * construction. The constructor starts the value at the UTC minimum, ties the parameter to the
 * WriteClock command and sets it never to update automatically.
 */
using System;
using MTCommon.Extensions;
using MTCommon;

namespace VelleNix.Configuration
{
    public partial class ClockConfigParameter : ConfigurationParameter
    {
        #region Parameters
        private bool _eventClock;
        private RealTimeClockType _realTimeClockType;
        private Endianness _endian;
        private DateTime _value;
        #endregion

        #region Constructor
        internal ClockConfigParameter(string description, int location, int length, Endianness endian, bool eventClock, RealTimeClockType realTimeClockType)
            : base(description, location, length)
        {
            Value = DateTimeExtensions.MinValueUTC;
            this._eventClock = eventClock;
            this._realTimeClockType = realTimeClockType;
            this._endian = endian;
            _UpdateOn = UpdateOn.Never;
            AssociatedCommand = COMCommand.WriteClock;
        }
        #endregion Constructor

        public Endianness Endian => this._endian;

        public DateTime Value
        {
            get { return this._value; }
            set
            {
                // Equal values return early, so neither the byte re-encoding nor the change
                // notification fires.
                if (value == this._value) { return; }

                this._value = value;
                // Bytes are refreshed before listeners are notified, so a handler reading
                // ConfigBytes already sees the new encoding.
                TranslateToBytes();
                OnPropertyChanged(nameof(Value));
            }
        }

        #region Override Functions
        protected override void TranslateToParameter(byte[] newConfiguration)
        {
            Value = newConfiguration.ToDateTime(this._eventClock, this._endian, this._realTimeClockType);
        }

        protected override void TranslateToBytes()
        {
            ConfigBytes = Value.ToBytes(this._eventClock, this._endian, Length, 4);
        }

        public override bool ValueEquals(TranslatableParameter other)
        {
            // When other is not a ClockConfigParameter, the cast yields null and comparing a
            // DateTime with null gives false.
            return Value == (other as ClockConfigParameter)?.Value;
        }

        internal override ConfigurationParameter Clone()
        {
            var clone = new ClockConfigParameter(Location, Length, this._endian, this._eventClock, this._realTimeClockType);
            clone.Update(GetConfigClone());
            return clone;
        }

        internal override void CopyTo(ConfigurationParameter b)
        {
            // Only the date-time value is copied, and the destination re-encodes it with its own
            // endianness and clock flag. A destination of another type is left untouched.
            var destination = b as ClockConfigParameter;
            if (destination != null)
            {
                destination.Value = Value;
            }
        }

        #endregion Override Functions

        public override string ToString()
        {
            return Description + ' ' + Value;
        }
    }
}
