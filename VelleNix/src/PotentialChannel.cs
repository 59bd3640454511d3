/*
 * Converts two-byte potential counts to millivolts and back, for a channel whose sensor unit is pH
 * millivolts and whose display unit is pH. Each constructor ends by calling the overridable
 * InitializeProperties, which fixes length, units, ranges and resolution. The two translate
 * methods then scale counts with ReferenceRange and ReferenceValue.
 */
using System;

namespace VelleNix
{
    /// <summary>
    /// Potential Channel which translates potential counts into pH.
    /// </summary>
    internal class PotentialChannel : Channel
    {
        /// <summary>
        /// PotentialChannel constructor.
        /// </summary>
        internal PotentialChannel(Endianness endian, CalCalc calCalc) : this(endian, calCalc, 2500, 0.0)
        {

        }

        protected PotentialChannel(Endianness endian, CalCalc calCalc, double refRange, double refOffset) : base(endian, calCalc)
        {
            ReferenceRange = refRange;
            ReferenceValue = refOffset;
            InitializeProperties();
        }

        protected PotentialChannel(Endianness endian, CalCalc calCalc, int subtype) : base(endian, calCalc, subtype)
        {
            InitializeProperties();

        }

        protected virtual void InitializeProperties()
        {
            Description = "Potential";
            Length = 2;
            SensorUnit = pHMillivolts.Instance;
            DisplayUnit = pH.Instance;
            AbsoluteRange = new Range(-2500, 2500);
            SensorRange = new Range(-1250, 1250);
            Resolution = .1;
        }

        #region Implementation of IChannel

        /// <summary>
        /// Get the voltage reading from bytes.
        /// </summary>
        internal override double TranslateBytesToReading(byte[] abytReadingBytes, int Offset)
        {
            byte[] data = new byte[Length];
            Array.Copy(abytReadingBytes, Offset, data, 0, Length);

            if (Endianness == Endianness.BigEndian)
                Array.Reverse(data);

            // After the optional reverse the bytes are little-endian: data[0] is the low byte, so
            // the count is unsigned, from 0 to 65535.
            int value = (data[1] << 8) + data[0]; // CNTS

            // Maps counts 0..65535 linearly onto -ReferenceRange..+ReferenceRange and then
            // subtracts the offset. With the 2500 default, count 32768 gives 0 mV, count 0 gives
            // -2500 mV, and 49152 gives 2500 × (1.5 - 1) = 1250 mV.
            return ReferenceRange * ((2 * (double)value) / 65536.0 - 1) - ReferenceValue; //potential in mV
        }

        /// <summary>
        /// Get the bytes to send the Channel from the Potential value.
        /// </summary>
        internal override byte[] TranslateReadingToBytes(byte[] abytReadingBytes, double value, int Offset)
        {
            byte[] data = new byte[Length];

            // Inverts the read formula, rounds, and clamps to the unsigned 16-bit range before
            // writing low byte first. For example, 1250 mV gives 65536 × 1.5 / 2 = 49152.
            int response = (int)Math.Round(65536.0 * ((value + ReferenceValue) / ReferenceRange + 1) / 2);
            if(response < 0) response = 0;
            else if (response > 65535) response = 65535;
            data[0] = (byte)(response & 0xFF);
            data[1] = (byte)((response >> 8) & 0xFF);

            if (Endianness == Endianness.BigEndian)
                Array.Reverse(data);

            Array.Copy(data, 0, abytReadingBytes, Offset, Length);

            return abytReadingBytes;
        }
        #endregion
    }
}
