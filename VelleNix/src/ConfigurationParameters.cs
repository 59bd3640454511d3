/*
 * Maps fields of a device configuration byte array to typed values and back. The
 * TranslatableParameter base holds the location, length, endianness and full byte buffer, and each
 * subclass overrides TranslateToParameter and TranslateToBytes to convert its slice. Assigning
 * Value on a concrete parameter stores it and at once rewrites the slice, so the bytes never lag
 * the value. Every concrete class records the COMCommand used to write it and whether it updates
 * independently. Clone overrides build a new instance over a copy of the full buffer and then
 * assign Value, which re-encodes that value into the copy.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace VelleNix
{
    internal abstract class ConfigurationParameter : TranslatableParameter
    {
        private COMCommand _associatedCommand;
        private string _description;
        /// <summary>
        /// Defaults to true; the Clock constructor turns it off for Clock and its subclasses,
        /// StopDate turns it back on, and ChannelVisible.ForceReadonly clears it.
        /// </summary>
        private bool _updatesIndependently = true;

        #region Public Properties
        internal string Description
        {
            get { return _description; }
        }

        protected internal COMCommand AssociatedCommand
        {
            get { return _associatedCommand; }
            protected set { _associatedCommand = value; }
        }
        protected internal bool UpdatesIndependently
        {
            get { return _updatesIndependently; }
            protected set { _updatesIndependently = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Calls the base constructor without an endianness argument, so the byte order is whatever
        /// TranslatableParameter chooses for that overload.
        /// </summary>
        internal ConfigurationParameter(string description, int location, int length, Byte[] configBytes)
            : base(location, length, configBytes)
        {
            this._description = description;
        }

        internal ConfigurationParameter(string description, int location, int length, Endianness endian, Byte[] configBytes)
            : base(location, length, configBytes, endian)
        {
            this._description = description;
        }
        #endregion

        #region Abstract/Virtual Methods
        /// <summary>
        /// The default returns this same instance rather than a copy; every concrete class in this
        /// file overrides it to build an independent one.
        /// </summary>
        internal virtual ConfigurationParameter Clone()
        {
            return this;
        }
        #endregion

        /// <summary>
        /// Fallback text for subclasses without their own ToString; Password and Clock (and so
        /// SystemTime, StartDate and StopDate) override it, while ChannelEnable and ChannelVisible
        /// do not.
        /// </summary>
        public override string ToString()
        {
            return this.Description + " <UNIMPLEMENTED>";
        }
    }

    internal abstract class GenericParameter : ConfigurationParameter
    {
        /// <summary>
        /// Raw bytes of the slice with no interpretation; null until assigned or translated from
        /// the buffer.
        /// </summary>
        private Byte[] _value = null;

        #region Public Properties
        internal Byte[] Value
        {
            get { return this._value; }
            // Storing the array and then calling TranslateToBytes pushes the new bytes into
            // ConfigBytes at once, so the buffer slice is set from the caller's array.
            set
            {
                this._value = value;
                this.TranslateToBytes();
            }
        }
        #endregion

        #region Constructors
        internal GenericParameter(string description, int location, int length, Endianness endian, Byte[] _configBytes)
            : base(description, location, length, endian, _configBytes)
        { }
        #endregion

        #region Protected/Private Methods
        /// <summary>
        /// The generic pair is a straight pass-through, so Value and ConfigBytes hold the same
        /// bytes with no conversion at this level.
        /// </summary>
        protected override void TranslateToParameter()
        {
            this._value = this.ConfigBytes;
        }

        protected override void TranslateToBytes()
        {
            this.ConfigBytes = this._value;
        }
        #endregion
    }

    internal class ChannelEnable : GenericParameter
    {
        #region Constructors
        internal ChannelEnable(int location, int length, Endianness endian, Byte[] _configBytes)
            : base("Channel Enable", location, length, endian, _configBytes)
        {
            this.AssociatedCommand = COMCommand.WriteChannelEnable;
        }
        #endregion

        internal override ConfigurationParameter Clone()
        {
            // Value is assigned as a copy of the array, so this clone and the original do not
            // share the enable bytes.
            return new ChannelEnable(this.Location, this.Length, this.Endian, this.FullConfigurationBytes.Clone() as byte[]) { Value = Value.Clone() as byte[] };
        }
    }

    internal class ChannelVisible : GenericParameter
    {
        #region Constructors
        internal ChannelVisible(int location, int length, Endianness endian, Byte[] _configBytes)
            : base("Channel Visible", location, length, endian, _configBytes)
        {
            this.AssociatedCommand = COMCommand.WriteChannelVisible;
        }
        #endregion

        internal override ConfigurationParameter Clone()
        {
            // Unlike ChannelEnable's clone, this one also carries over UpdatesIndependently, so a
            // parameter made read-only by ForceReadonly stays read-only in its copy.
            return new ChannelVisible(this.Location, this.Length, this.Endian, this.FullConfigurationBytes.Clone() as byte[]) { UpdatesIndependently = this.UpdatesIndependently, Value = Value.Clone() as byte[] };
        }

        /// <summary>
        /// Turns off independent updates for this instance; nothing in this class turns it back on.
        /// </summary>
        internal void ForceReadonly()
        {
            UpdatesIndependently = false;
        }
    }

    internal class Password : GenericParameter
    {
        #region Public Properties
        internal bool IsSet
        {
            get
            {
                if (this.Value.IsEqualTo(new byte[4] { 0, 0, 0, 0 }))
                    return false;

                return true;
            }
        }
        #endregion

        #region Constructors
        internal Password(int location, int length, Endianness endian, Byte[] _configBytes)
            : base("Password", location, length, endian, _configBytes)
        {
            this.AssociatedCommand = COMCommand.WritePassword;
        }
        #endregion

        internal override ConfigurationParameter Clone()
        {
            // Both the full buffer and Value are copied into new arrays so the clone and the
            // original never share byte storage; assigning p.Value then rewrites the clone's slice
            // from valBytes.
            byte[] fullConfigBytes = new byte[this.FullConfigurationBytes.Length];
            this.FullConfigurationBytes.CopyTo(fullConfigBytes, 0);
            Password p = new Password(this.Location, this.Length, this.Endian, fullConfigBytes);
            byte[] valBytes = new byte[this.Value.Length];
            this.Value.CopyTo(valBytes, 0);
            p.Value = valBytes;
            return p;
        }

        public override string ToString()
        {
            return this.Description + ": " + (this.IsSet ? "set" : "not set");
        }
    }

    internal class Clock : ConfigurationParameter
    {
        /// <summary>
        /// Stays DateTime.MinValue until set or translated from the bytes.
        /// </summary>
        private DateTime _value = DateTime.MinValue;
        /// <summary>
        /// Passed through to the ToDateTime and ToBytes extensions along with Endian; its effect on
        /// the encoding lives in those methods.
        /// </summary>
        private bool _systemTime;
        private RealTimeClockType _clockType;

        #region Public Properties
        internal DateTime Value
        {
            get { return this._value; }
            set
            {
                this._value = value;
                this.TranslateToBytes();
            }
        }
        #endregion

        #region Constructors
        internal Clock(int location, int length, Endianness endian, Byte[] _configBytes, bool systime, RealTimeClockType clockType)
            : this("Clock", location, length, endian, _configBytes, systime, clockType)
        { }

        internal Clock(string name, int location, int length, Endianness endian, Byte[] _configBytes, bool systime, RealTimeClockType clockType)
            : base(name, location, length, endian, _configBytes)
        {
            this._systemTime = systime;
            this._clockType = clockType;
            // Clocks default to not updating independently; subclass constructors run after this
            // and may change it, as StopDate does.
            this.UpdatesIndependently = false;
            this.AssociatedCommand = COMCommand.WriteClock;
        }
        #endregion

        #region Protected/Private Methods
        protected override void TranslateToParameter()
        {
            // Decoding needs the clock type, while encoding in TranslateToBytes takes Length
            // instead; both use _systemTime and Endian.
            this._value = this.ConfigBytes.ToDateTime(this._systemTime, this.Endian, this._clockType);
        }

        protected override void TranslateToBytes()
        {
            this.ConfigBytes = this._value.ToBytes(this._systemTime, this.Endian, this.Length);
        }
        #endregion

        internal override ConfigurationParameter Clone()
        {
            // Value is a DateTime struct, so assigning it copies the value, and the setter
            // re-encodes it into the cloned buffer.
            return new Clock(this.Location, this.Length, this.Endian, this.FullConfigurationBytes.Clone() as byte[], this._systemTime, this._clockType) { Value = this.Value };
        }

        public override string ToString()
        {
            return this.Description + ": " + this._value.ToString();
        }
    }

    internal class SystemTime : Clock
    {
        /// <summary>
        /// Scale between the stored integer and the time count from ToMTInt; the shorter
        /// constructors set it to 1.
        /// </summary>
        private int _TimeDivisor;
        protected int TimeDivisor
        {
            get
            {
                return this._TimeDivisor;
            }
        }

        internal DateTime ClockAccurate
        {
            get
            {
                DateTime clockTime = Value;
                // Only buffers longer than 128 bytes get the extra fraction; shorter ones return
                // Value unchanged.
                if (base.FullConfigurationBytes.Length > 128)
                {
                    // The byte is read as 256ths of a second, so a stored 128 adds 128 / 256.0 =
                    // 0.5 s and 64 adds 0.25 s.
                    clockTime = clockTime.AddSeconds(base.FullConfigurationBytes[44] / 256.0);
                    DebugOut.WriteLine(string.Format("{0}.{1} - {2} - {3}", clockTime, clockTime.Millisecond, base.FullConfigurationBytes[44] / 256.0, base.FullConfigurationBytes[44]));
                }

                return clockTime;
            }   
        }

        #region Constructors
        internal SystemTime(int Location, int Length, Byte[] configBytes)
            : this("Clock", Location, Length, configBytes, 1)
        { }

        internal SystemTime(string name, int Location, int Length, Byte[] configBytes, int TimeDivisor)
            : base(name, Location, Length, Endianness.LittleEndian, configBytes, false, RealTimeClockType.None)
        {
            this.AssociatedCommand = COMCommand.WriteClock;
            // The check runs only after the base constructors have completed, since base(...)
            // executes first; any length other than 4 throws.
            if (!(Length == 4))
                throw new ArgumentOutOfRangeException("Length", "No support for times other than 4 byte");

            this._TimeDivisor = TimeDivisor;
        }
        #endregion

        #region Protected/Private Methods
        protected override void TranslateToBytes()
        {
            // Example: with a divisor of 10, a ToMTInt result of 1000 becomes 10000 and is stored
            // as a 4-byte int; the cast drops any fraction.
            double time = this.Value.ToMTInt();
            time *= this._TimeDivisor;
            // BitConverter.GetBytes writes in the machine's byte order and always yields 4 bytes
            // for an int, matching the Length of 4 the constructor demands.
            this.ConfigBytes = BitConverter.GetBytes((int)time);
        }

        protected override void TranslateToParameter()
        {
            // Reads the first four bytes as an unsigned count in the machine's byte order;
            // dividing by the divisor undoes the scaling, so 10000 with a divisor of 10 gives
            // 1000.
            double time = BitConverter.ToUInt32(this.ConfigBytes, 0);
            time /= this._TimeDivisor;
            // Assigning through the Value property rather than _value also calls TranslateToBytes,
            // so the buffer is rewritten from the decoded time right after being read.
            this.Value = time.ToMTTime();
        }
        #endregion

        internal override ConfigurationParameter Clone()
        {
            // Passes Description so a SystemTime built with another name keeps it, and the divisor
            // so the copy scales the same way.
            return new SystemTime(this.Description, this.Location, this.Length, this.FullConfigurationBytes.Clone() as byte[], this._TimeDivisor) { Value = this.Value };
        }
    }

    internal class StartDate : SystemTime
    {
        #region Constructors
        internal StartDate(int location, int length, Byte[] _configBytes) : this(location, length, _configBytes, 1) { }

        internal StartDate(int location, int length, Byte[] _configBytes, int TimeDivisor)
            : base("Start Date", location, length, _configBytes, TimeDivisor)
        {
            this.AssociatedCommand = COMCommand.WriteStartDate;
            // Start dates do not update independently, the same as the Clock default.
            this.UpdatesIndependently = false;
        }
        #endregion

        internal override ConfigurationParameter Clone()
        {
            // TimeDivisor is carried over so the clone encodes Value with the same scaling.
            return new StartDate(this.Location, this.Length, this.FullConfigurationBytes.Clone() as byte[], this.TimeDivisor) { Value = this.Value };
        }
    }

    internal class StopDate : SystemTime
    {
        #region Constructors
        internal StopDate(int location, int length, Byte[] _configBytes) : this(location, length, _configBytes, 1) { }

        internal StopDate(int location, int length, Byte[] _configBytes, int TimeDivisor)
            : base("Stop Date", location, length, _configBytes, TimeDivisor)
        {
            this.AssociatedCommand = COMCommand.WriteStopDate;
            // Reverses the false set in the Clock constructor, so stop dates, unlike start dates,
            // update independently.
            this.UpdatesIndependently = true;
        }
        #endregion

        internal override ConfigurationParameter Clone()
        {
            return new StopDate(this.Location, this.Length, this.FullConfigurationBytes.Clone() as byte[], this.TimeDivisor) { Value = this.Value };
        }
    }
}
