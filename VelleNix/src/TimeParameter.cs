using System;

namespace VelleNix
{
    /// <summary>
    /// Converts between a tick count stored in the configuration bytes and a time in seconds, using
    /// StartDelayTicks as the tick rate and falling back to TicksPerDay when that is zero or
    /// negative.
    /// </summary>
    internal abstract class TimeParameter : ConfigurationParameter
    {
        private double _value;
        /// <summary>
        /// Gets sets the number of  StartDelayTicks.
        /// </summary>
        protected int StartDelayTicks {
            get { return _startDelayTicks; }
            set { _startDelayTicks = value; }
        }
        private int _startDelayTicks;

        /// <summary>
        /// Gets sets the number of ticks per day.
        /// </summary>
        protected int TicksPerDay {
            get { return _ticksPerDay; }
            set { _ticksPerDay = value; }
        }
        private int _ticksPerDay;

        /// <summary>
        /// Gets or sets the time (in seconds).
        /// </summary>
        internal double Value {
            get { return _value; }
            set { _value = value; TranslateToBytes(); }
        }

        /// <summary>
        /// All parameters should pass in the type of parameter (string), the location in the configuration bytes (int), 
        /// the number of bytes that make up the parameter (int), how the parameter interprets endianness (enumeration), 
        /// the full set of configuration bytes (byte[]), the number of ticks in a StartDelay (int) and 
        /// the number of ticks in a day (int).
        /// </summary>
        internal TimeParameter(string description, int location, int length, Endianness endian, byte[] _configBytes, int delayTicks, int ticksPerDay)
            : base(description, location, length, endian, _configBytes) {
            // -1 marks a value not yet read; the constructor does not run TranslateToBytes, so the
            // configuration bytes keep their stored contents.
            _value = -1;

            _startDelayTicks = delayTicks;
            _ticksPerDay = ticksPerDay;
        }
        
        /// <summary>
        /// Translates the configuration bytes to the parameter.
        /// </summary>
        protected override void TranslateToParameter() {
            byte[] bytArrayT = ConfigBytes;

            if (Endian == Endianness.BigEndian)
                Array.Reverse(bytArrayT);

            int intTimeTicks = bytArrayT.ToInt32();
            // The stored count carries an offset of 65792, which is removed here and added back in
            // TranslateToBytes.
            intTimeTicks -= 65792;

            // A stored count of 1 reads as zero because TranslateToBytes writes 1 for a zero time.
            // Counts of 15552001 and above read as 15552000.
            if (intTimeTicks == 1 || intTimeTicks < 0)
                intTimeTicks = 0;
            else if (intTimeTicks >= 15552001)
                intTimeTicks = 15552000;

            // The same fallback appears in TranslateToBytes, so both directions use the same tick
            // rate.
            int dblTicksInADay = _startDelayTicks;
            if (dblTicksInADay <= 0)
                dblTicksInADay = _ticksPerDay;

            // Example: with 86400 ticks per day each tick is one second, so 600 ticks give 600
            // seconds. With 43200 ticks per day, 600 ticks give 1200 seconds.
            _value = intTimeTicks * (86400d / dblTicksInADay);
        }

        /// <summary>
        /// Translates the parameter to a byte array of configuration bytes.
        /// </summary>
        protected override void TranslateToBytes() {
            int dblTicksInADay = _startDelayTicks;
            if (dblTicksInADay <= 0)
                dblTicksInADay = _ticksPerDay;

            // The cast truncates toward zero, so fractions of a tick are dropped.
            int intTimeTicks = (int)(_value * (dblTicksInADay / 86400d));
            // Zero is written as 1, and TranslateToParameter reads 1 back as zero. Negative times
            // end up as zero before the offset is added.
            if (intTimeTicks == 0)
                intTimeTicks = 1;
            else if (intTimeTicks >= 15552000)
                intTimeTicks = 15552001;
            else if (intTimeTicks < 0)
                intTimeTicks = 0;
            // Restores the 65792 offset that TranslateToParameter removes. Example: 600 ticks are
            // stored as 66392.
            intTimeTicks += 65792;

            byte[] bytArrayT = intTimeTicks.ToByteArray(Length, 0);

            if (Endian == Endianness.BigEndian)
                Array.Reverse(bytArrayT);

            ConfigBytes = bytArrayT;
        }

        /// <summary>
        /// Writes the parameter and it's value as a string.
        /// </summary>
        /// <returns>Parameter/Value as string.</returns>
        public override string ToString() {
            return Description + ": " + Value + " seconds.";
        }
    }

    /// <summary>
    /// Start Delay Configuration
    /// </summary>
    internal class StartDelay : TimeParameter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        internal StartDelay(int location, int length, Endianness endian, byte[] _configBytes, int delayTicks, int ticksPerDay)
            : base("Stary Delay", location, length, endian, _configBytes, delayTicks, ticksPerDay) {
                // A start delay is written with its own command, but not on its own;
                // UpdatesIndependently is false.
                AssociatedCommand = COMCommand.WriteStartDelay;
                UpdatesIndependently = false;
        }

        /// <summary>
        /// Copies the current parameter into a new parameter.
        /// </summary>
        /// <returns>Copied configuration parameter.</returns>
        internal override ConfigurationParameter Clone() {
            // The object initializer sets Value after construction. That runs TranslateToBytes
            // into the cloned byte array, so the copy's bytes match its value.
            return new StartDelay(Location, Length, Endian, FullConfigurationBytes.Clone() as byte[], StartDelayTicks, TicksPerDay) { Value = this.Value };
        }     
    }

    /// <summary>
    /// Start Timer Configuration
    /// </summary>
    internal class StartTimer : TimeParameter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        internal StartTimer(int location, int length, Endianness endian, byte[] _configBytes, int delayTicks, int ticksPerDay)
            : base("Start Timer", location, length, endian, _configBytes, delayTicks, ticksPerDay) { }
             
        /// <summary>
        /// Copies the current parameter into a new parameter.
        /// </summary>
        /// <returns>Copied configuration parameter.</returns>
        internal override ConfigurationParameter Clone() {
            return new StartTimer(Location, Length, Endian, FullConfigurationBytes.Clone() as byte[], StartDelayTicks, TicksPerDay) { Value = this.Value };
        }
    }    
}
