/*
 * Holds a device clock setting as a DateTime and keeps it in step with this parameter's
 * configuration bytes. Assigning Value re-encodes ConfigBytes through the ToBytes extension and
 * then raises a property change. TranslateToParameter decodes incoming bytes through that same
 * setter. Cloning and CopyTo move the DateTime rather than raw bytes.
 */
using System;
using MTCommon.Extensions;
using VelleNix.Properties;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Used to configure an <see cref="IConfigurable">Device</see>'s clock
    /// </summary>
    public partial class ClockConfigParameter : ConfigurationParameter
    {
        private readonly bool _isStartTime;
        private readonly RealTimeClockType _type;
        private readonly Endianness _endianness;
        private DateTime _value;

        /// <summary>
        /// Endian-ness
        /// </summary>
        public Endianness Endian
        {
            get { return _endianness; }
        }

        /// <summary>
        /// Clock value
        /// </summary>
        public DateTime Value
        {
            get { return _value; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs only in Kind is
                // treated as unchanged and is neither re-encoded nor announced.
                if (value == _value) return;
                _value = value;
                TranslateToBytes();
                OnPropertyChanged(nameof(Value));
            }
        }

        internal ClockConfigParameter(string description, int location, int length, Endianness endian, bool isStartTime, RealTimeClockType type) : base(description, location, length)
        {
            Value = DateTimeExtensions.MinValueUTC;

            _isStartTime = isStartTime;
            _type = type;
            _endianness = endian;

            // Clock values are never refreshed automatically and are sent with the dedicated
            // WriteClock command.
            _UpdateOn = UpdateOn.Never;
            AssociatedCommand = COMCommand.WriteClock;
        }

        protected override void TranslateToParameter(byte[] newConfiguration)
        {
            Value = newConfiguration.ToDateTime(_isStartTime, _endianness, _type);
        }

        protected override void TranslateToBytes()
        {
            // Decoding takes the clock type, but encoding takes the parameter Length instead.
            ConfigBytes = Value.ToBytes(_isStartTime, _endianness, Length);
        }

        /// <summary>
        /// Determines whether the bytes of the setting equal another setting
        /// </summary>
        /// <param name="other">the setting to compare to</param>
        /// <returns>true if the settings are equal</returns>
        public override bool ValueEquals(TranslatableParameter other)
        {
            // A null argument or a non-clock parameter gives a null DateTime?, which never equals
            // Value, so the result is false.
            return Value == (other as ClockConfigParameter)?.Value;
        }

        internal override ConfigurationParameter Clone()
        {
            var clone = new ClockConfigParameter(_descriptionResource, Location, Length, _endianness, _isStartTime, _type);

            // The clone gets its own copy of the bytes, so later edits to either object don't
            // share an array.
            clone.Update(GetConfigClone());

            return clone;
        }

        internal override void CopyTo(ConfigurationParameter b)
        {
            // Non-clock targets are silently ignored; for clock targets the Value setter
            // re-encodes the target's bytes.
            if (!(b is ClockConfigParameter clock))
                return;

            clock.Value = Value;
        }

        public override string ToString()
        {
            // Unlike the base format, no separator is placed between description and time.
            return $"{Description}{Value}";
        }
    }
}
