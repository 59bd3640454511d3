/*
 * Converts little-endian 16-bit thermocouple words to readings and back, picking a linear formula
 * by ThermocoupleType. For each listed type, a read subtracts a fixed raw offset and multiplies by
 * a per-type scale divided by 100000. A write applies the inverse, clamps to 0..65535 and rounds.
 * Millivolts, and any type not listed, read the word as signed 16-bit. Setting Enabled also sets
 * the optional related channel, so the two switch on and off together. The resolution set by the
 * base constructor is replaced here.
 */
namespace VelleNix.Channels
{
    using VelleNix.Configuration;
    using VelleNix.Units;
    using MTCommon.Extensions;

    /// <summary>
    /// Defines the <see cref="Type4ThermocoupleChannel" />.
    /// </summary>
    internal class Type4ThermocoupleChannel : ThermocoupleChannel
    {
        #region Private Fields

        /// <summary>
        /// This may be null. When it is set, its Enabled state follows this channel's.
        /// </summary>
        private Channel _relatedChannel;

        #endregion Private Fields

        #region Internal Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Type4ThermocoupleChannel"/> class.
        /// </summary>
        /// <param name="relatedChannel">The relatedChannel<see cref="Channel"/>.</param>
        /// <param name="name">The name<see cref="string"/>.</param>
        internal Type4ThermocoupleChannel(Channel relatedChannel = null, string name = "ThermocoupleTemperature")
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), name)
        {
            // Runs after the base constructor, so it overrides the base resolution. A later change
            // of ThermocoupleType resets Resolution from the type's info.
            Resolution = .001;
            _relatedChannel = relatedChannel;
        }

        #endregion Internal Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether Enabled.
        /// </summary>
        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                // The related channel is written only when its state differs, and always before
                // this channel's own value. With no related channel, only this channel changes.
                if (_relatedChannel != null && _relatedChannel.Enabled != value)
                {
                    _relatedChannel.Enabled = value;
                }
                base.Enabled = value;
            }
        }

        #endregion Public Properties

        #region Internal Methods

        /// <summary>
        /// Translates the bytes to reading.
        /// </summary>
        /// <param name="rawBytes">The rawBytes<see cref="byte[]"/>.</param>
        /// <param name="start">The start<see cref="int"/>.</param>
        /// <returns>The <see cref="double"/>.</returns>
        internal override double TranslateBytesToReading(byte[] rawBytes, int start)
        {
            // The low byte is at start and the high byte at start + 1, giving an unsigned 0..65535
            // value.
            var rawVal = (rawBytes[start + 1] << 8) + rawBytes[start];
            double reading = 0;

            switch (ThermocoupleType)
            {
                case ThermocoupleTypes.J:
                    // At the offset the reading is 0. For example, raw 10000 gives (10000 - 8987)
                    // * 124.761273 / 100000, about 1.2638.
                    reading = (rawVal - 8987) * 124.761273 / 100000.0;
                    break;
                case ThermocoupleTypes.K:
                    reading = (rawVal - 9039) * 98.409046 / 100000.0;
                    break;
                case ThermocoupleTypes.T:
                    reading = (rawVal - 18839) * 46.3194371 / 100000.0;
                    break;
                case ThermocoupleTypes.E:
                    reading = (rawVal - 9732) * 138.931776 / 100000.0;
                    break;
                case ThermocoupleTypes.N:
                    reading = (rawVal - 7239) * 82.3998888 / 100000.0;
                    break;
                case ThermocoupleTypes.B:
                    // Every listed type follows the same pattern. Raw values below the offset give
                    // negative readings, as in 0 - 42 here.
                    reading = (rawVal - 42) * 21.4039391 / 100000.0;
                    break;
                case ThermocoupleTypes.R:
                    reading = (rawVal - 1576) * 33.2038973 / 100000.0;
                    break;
                case ThermocoupleTypes.S:
                    reading = (rawVal - 1811) * 29.5293162 / 100000.0;
                    break;

                case ThermocoupleTypes.Millivolts:
                // None and any other unlisted type also take this signed path.
                default:
                    var signedValue = rawVal;
                    // Bit 7 of the high byte is the sign. For example, 0xFFFF becomes -1 and reads
                    // about -0.00238, while 0x7FFF reads about 78.12.
                    if (rawBytes[start + 1].BitTest(7))
                    {
                        signedValue -= 65536;
                    }
                    reading = 2500.0 * signedValue / 1048576.0;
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
            switch (ThermocoupleType)
            {
                case ThermocoupleTypes.Millivolts:
                    // The inverse of the signed read, clamped to the signed 16-bit range. Negative
                    // values are kept and written as two's complement below. For example, -1 gives
                    // about -419.43, rounds to -419 and is written as 0x5D, 0xFE.
                    reading = (reading * 1048576.0) / 2500;
                    if (reading > 32767.0)
                    {
                        reading = 32767.0;
                    }
                    else if (reading < -32768.0)
                    {
                        reading = -32768.0;
                    }
                    break;

                case ThermocoupleTypes.J:
                    // The inverse of the J read. For example, 1.0 gives 100000 / 124.761273 +
                    // 8987, about 9788.53, which rounds to 9789.
                    reading = (reading * 100000.0 / 124.761273) + 8987;
                    if (reading > 65535.0)
                    {
                        reading = 65535.0;
                    }
                    else if (reading < 0)
                    {
                        // A reading far enough below zero would give a negative raw word, so it is
                        // clamped to 0. Each listed type clamps the same way.
                        reading = 0;
                    }
                    break;

                case ThermocoupleTypes.K:
                    reading = (reading * 100000.0 / 98.409046) + 9039;
                    if (reading > 65535.0)
                    {
                        reading = 65535.0;
                    }
                    else if (reading < 0)
                    {
                        reading = 0;
                    }
                    break;

                case ThermocoupleTypes.T:
                    reading = (reading * 100000.0 / 46.3194371) + 18839;
                    if (reading > 65535.0)
                    {
                        reading = 65535.0;
                    }
                    else if (reading < 0)
                    {
                        reading = 0;
                    }
                    break;

                case ThermocoupleTypes.E:
                    reading = (reading * 100000.0 / 138.931776) + 9732;
                    if (reading > 65535.0)
                    {
                        reading = 65535.0;
                    }
                    else if (reading < 0)
                    {
                        reading = 0;
                    }

                    break;

                case ThermocoupleTypes.N:
                    reading = (reading * 100000.0 / 82.3998888) + 7239;
                    if (reading > 65535.0)
                    {
                        reading = 65535.0;
                    }
                    else if (reading < 0)
                    {
                        reading = 0;
                    }
                    break;

                case ThermocoupleTypes.B:
                    reading = (reading * 100000.0 / 21.4039391) + 42;
                    if (reading > 65535.0)
                    {
                        reading = 65535.0;
                    }
                    else if (reading < 0)
                    {
                        reading = 0;
                    }
                    break;

                case ThermocoupleTypes.R:
                    reading = (reading * 100000.0 / 33.2038973) + 1576;
                    if (reading > 65535.0)
                    {
                        reading = 65535.0;
                    }
                    else if (reading < 0)
                    {
                        reading = 0;
                    }
                    break;

                case ThermocoupleTypes.S:
                    reading = (reading * 100000.0 / 29.5293162) + 1811;
                    if (reading > 65535.0)
                    {
                        reading = 65535.0;
                    }
                    else if (reading < 0)
                    {
                        reading = 0;
                    }
                    break;

                default:
                    // Unlisted types, including None, always write raw 0.
                    reading = 0;
                    break;
            }

            // Math.Round defaults to rounding half to even, so 2.5 becomes 2 and 3.5 becomes 4.
            var val = (int)System.Math.Round(reading);
            // The low byte is written first, matching the read order. The byte casts keep only the
            // low bits, which is how negative millivolt values become two's complement.
            rawBytes[start] = (byte)(val);
            rawBytes[start + 1] = (byte)(val >> 8);
            return rawBytes;
        }

        #endregion Internal Methods
    }
}
