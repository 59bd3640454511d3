/*
 * Decodes and encodes a resistance-temperature channel as unsigned big-endian counts scaled to
 * 0–10000 sensor units. Length selects a two- or three-byte width. The constructor fixes
 * big-endian order and two-point calibration, then calls InitializeUnitRange. That method sets the
 * three-byte default and can be overridden to change the width, unit and range.
 */
using System;
using VelleNix.Configuration;
using VelleNix.Units;
using MTCommon.Extensions;
using MTCommon;

namespace VelleNix.Channels
{
    internal class Type1RTDChannel : Channel
    {
        internal Type1RTDChannel(string id = "Temperature") :
            base(Endianness.BigEndian, new CalCalcTwoPoint(), id)
        {
            HasRTD = true;
            DisplayUnit = TemperatureC.Instance;

            // This is a virtual call from the constructor, so an override runs before any deriving
            // class's constructor body.
            InitializeUnitRange();
        }

        protected virtual void InitializeUnitRange()
        {
            Length = 3;
            SensorUnit = TempOhms.Instance;

            SensorRange = AbsoluteRange = new Range(0, 5000);
            Resolution = 0.0005;
        }

        /// <summary>
        /// Any Length other than 2 or 3 decodes as 0.
        /// </summary>
        internal override double TranslateBytesToReading(byte[] bytes, int offset)
        {
            int reading = 0;
            double scaledReading = 0;

            switch (Length)
            {
                case 2:
                    reading = ((int)bytes[offset] << 8) | ((int)bytes[offset + 1]);
                    scaledReading = (double)reading / 1048576 * 10000;
                    break;
                case 3: // 24 bit
                    reading = ((int)bytes[offset] << 16) | ((int)bytes[offset + 1] << 8) | ((int)bytes[offset + 2]);
                    // A set top bit forces the reading to zero. Example: 0x40 0x00 0x00 gives
                    // 4194304 / 16777216 * 10000 = 2500.
                    if (bytes[offset].BitTest(7))
                        reading = 0; //temperature can't be negative
                    scaledReading = (double)reading / (1 << (3 * 8)) * 10000;
                    break;
            }
            return scaledReading;
        }

        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int offset)
        {
            switch (Length)
            {
                case 2:
                    reading = (1048576 * (reading / 10000));
                    if (reading > 65535)
                        reading = 65535;
                    if (reading < 0)
                        reading = 0;
                    bytes[offset] = (byte)((int)reading >> 8);
                    bytes[offset + 1] = (byte)((int)reading);
                    break;
                case 3:
                    reading = ((1 << (3 * 8)) * (reading / 10000));
                    // Clamping to 8388607 keeps the top bit clear, so an encoded value never
                    // decodes as zero. Example: 2500 encodes back to 4194304.
                    if (reading > 8388607)
                        reading = 8388607;
                    if (reading < 0)
                        reading = 0;
                    bytes[offset] = (byte)((int)reading >> 16);
                    bytes[offset + 1] = (byte)((int)reading >> 8);
                    bytes[offset + 2] = (byte)((int)reading);
                    break;
            }
            return bytes;
        }
    }
}
