/*
 * Reads and writes big-endian RTD resistance values for a channel with two-point calibration,
 * shown in Celsius. The constructor marks the channel as RTD and then calls the virtual
 * InitializeUnitRange, which sets a three-byte length, an ohms sensor unit, a 0 to 5000 sensor and
 * absolute range and the resolution. Both translation methods switch on Length, so whatever
 * InitializeUnitRange sets decides the wire format. Only lengths 2 and 3 are handled: any other
 * length reads as 0 and writes nothing.
 */
namespace VelleNix.Channels
{
    using VelleNix.Units;
    using MTCommon;
    using MTCommon.Extensions;

    /// <summary>
    /// Defines the <see cref="Type1RTDChannel" />.
    /// </summary>
    internal class Type1RTDChannel : Channel
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Type1RTDChannel"/> class.
        /// </summary>
        /// <param name="name">The name<see cref="string"/>.</param>
        internal Type1RTDChannel(string name = "Temperature")
            : base(Endianness.BigEndian, new CalCalcTwoPoint(), name)
        {
            HasRTD = true;
            DisplayUnit = TemperatureC.Instance;
            // Because this is called from the constructor, an override in a derived class runs
            // before that class's own constructor body.
            InitializeUnitRange();
        }

        #endregion Public Constructors

        #region Protected Methods

        /// <summary>
        /// The InitializeUnitRange.
        /// </summary>
        protected virtual void InitializeUnitRange()
        {
            // Length drives both translation methods, and 3 selects the 24-bit path.
            Length = 3;
            SensorUnit = TempOhms.Instance;
            // The sensor and absolute ranges share one Range value.
            var sensorRange = new Range(0, 5000);
            SensorRange = sensorRange;
            AbsoluteRange = sensorRange;
            Resolution = .0005;
        }

        #endregion Protected Methods

        #region Internal Methods

        /// <summary>
        /// Translates the bytes to reading.
        /// </summary>
        /// <param name="rawBytes">The rawBytes<see cref="byte[]"/>.</param>
        /// <param name="start">The start<see cref="int"/>.</param>
        /// <returns>The <see cref="double"/>.</returns>
        internal override double TranslateBytesToReading(byte[] rawBytes, int start)
        {
            // Any Length other than 2 or 3 falls through the switch and returns this initial 0.
            int rtd = 0;
            double reading = 0;
            switch (Length)
            {
                case 2:
                    // The two bytes form an unsigned 16-bit value, scaled by 10000 / 2^20. Full
                    // scale is therefore just under 625: 0x8000 (32768) gives 312.5.
                    rtd = (rawBytes[start] << 8) + rawBytes[start + 1];
                    reading = rtd / 1048576.0 * 10000.0;
                    break;

                case 3:
                    rtd = (rawBytes[start] << 16) + (rawBytes[start + 1] << 8) + rawBytes[start + 2];
                    // When the top bit of the high byte is set, the value reads as 0. The largest
                    // accepted value, 0x7FFFFF, gives about 4999.9994, and 0x400000 gives 2500.
                    if (rawBytes[start].BitTest(7))
                    {
                        rtd = 0; // clamp at 0.
                    }
                    reading = rtd / 16777216.0 * 10000.0;
                    break;
            }
            return reading;
        }

        /// <summary>
        /// Translates the reading to bytes.
        /// </summary>
        /// <param name="rawBytes">The rawBytes<see cref="byte[]"/>.</param>
        /// <param name="reading">The reading<see cref="double"/>.</param>
        /// <param name="start">The start<see cref="int"/>.</param>
        /// <returns>The <see cref="byte[]"/>.</returns>
        internal override byte[] TranslateReadingToBytes(byte[] rawBytes, double reading, int start)
        {
            switch (Length)
            {
                case 2:
                    // This is the inverse of the 2-byte read, clamped to 0..65535. The int casts
                    // below truncate, so 300 gives 31457.28 and writes 31457 as 0x7A, 0xE1.
                    reading = 1048576.0 * (reading / 10000.0);
                    if (reading > 65535.0)
                    {
                        reading = 65535.0;
                    }

                    if (reading < 0)
                    {
                        reading = 0;
                    }

                    rawBytes[start] = (byte)((int)reading >> 8);
                    rawBytes[start + 1] = (byte)(int)reading;
                    break;

                case 3:
                    reading = 16777216.0 * (reading / 10000.0);
                    // The upper clamp keeps the top bit clear, since the read path turns a set top
                    // bit into 0. For example, 2500 gives 4194304 and writes 0x40, 0x00, 0x00.
                    if (reading > 8388607.0)
                    {
                        reading = 8388607.0;
                    }

                    if (reading < 0)
                    {
                        reading = 0;
                    }
                    rawBytes[start] = (byte)((int)reading >> 16);
                    rawBytes[start + 1] = (byte)((int)reading >> 8);
                    rawBytes[start + 2] = (byte)(int)reading;
                    break;

                // With any other Length, rawBytes is returned unchanged.
                default:
                    break;
            }
            return rawBytes;
        }

        #endregion Internal Methods
    }
}
