/*
 * Converts a thermocouple channel's two-byte little-endian count to and from a reading. Each
 * thermocouple type has its own offset and scale, and there is also a signed millivolt form. The
 * optional channel passed to the constructor is kept only so that changes to Enabled are mirrored
 * onto it. A round trip holds only when decoding and encoding use the same ThermocoupleType.
 */
using System;
using VelleNix.Configuration;
using MTCommon.Extensions;
using MTCommon;

namespace VelleNix.Channels
{
    internal class Type4ThermocoupleChannel : ThermocoupleChannel
    {
        /// <summary>
        /// May be null; in that case Enabled affects only this channel.
        /// </summary>
        private Channel _mvChannel;

        internal Type4ThermocoupleChannel(Channel mvChannel = null, string id = "ThermocoupleTemperature") :
            base(Endianness.LittleEndian, new CalCalcTwoPoint(), id)
        {
            // Overrides the base constructor's 0.0005 resolution. A later ThermocoupleType
            // assignment replaces it with the type's own value.
            Resolution = 0.001;
            _mvChannel = mvChannel;
        }

        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                // Writes the linked channel only when its value differs, and does so before
                // updating this channel.
                if (null != _mvChannel && _mvChannel.Enabled != value)
                    _mvChannel.Enabled = value;
                base.Enabled = value;
            }
        }

        internal override double TranslateBytesToReading(byte[] bytes, int offset)
        {
            // Reads the low byte first; the typed cases treat the count as unsigned. Each typed
            // case subtracts its offset and multiplies by its factor divided by 100000. Example:
            // type K with raw 0x234f + 1000 gives 1000 * 98.409046 / 100000 ≈ 0.984.
            var reading = (((int)bytes[offset + 1] << 8) | ((int)bytes[offset]));
            double calcReading = 0;
            switch (ThermocoupleType)
            {
                case ThermocoupleTypes.J:
                    calcReading = (reading - 0x231b) * 124.761273 / 100000;
                    break;
                case ThermocoupleTypes.K:
                    calcReading = (reading - 0x234f) * 98.409046 / 100000;
                    break;
                case ThermocoupleTypes.T:
                    calcReading = (reading - 0x4997) * 46.3194371 / 100000;
                    break;
                case ThermocoupleTypes.E:
                    calcReading = (reading - 0x2604) * 138.931776 / 100000;
                    break;
                case ThermocoupleTypes.N:
                    calcReading = (reading - 0x1c47) * 82.3998888 / 100000;
                    break;
                case ThermocoupleTypes.B:
                    calcReading = (reading - 0x2a) * 21.4039391 / 100000;
                    break;
                case ThermocoupleTypes.R:
                    calcReading = (reading - 0x0628) * 33.2038973 / 100000;
                    break;
                case ThermocoupleTypes.S:
                    calcReading = (reading - 0x0713) * 29.5293162 / 100000;
                    break;
                // Millivolts, None and any unlisted type decode as a signed count, with bit 7 of
                // the high byte marking a negative value.
                case ThermocoupleTypes.Millivolts:
                default:
                    if (bytes[offset + 1].BitTest(7))
                        reading -= 65536;
                    calcReading = 2500.0d * reading / 1048576;
                    break;
            }
            return calcReading;
        }

        /// <summary>
        /// Inverts the per-type decoding, then clamps. Typed cases clamp to 0..0xffff, and
        /// Millivolts clamps to the signed 16-bit range.
        /// </summary>
        internal override byte[] TranslateReadingToBytes(byte[] bytes, double reading, int offset)
        {
            switch (ThermocoupleType)
            {
                case ThermocoupleTypes.Millivolts:
                    // Example: -1 gives -419.43, which rounds to -419 (0xFE5D) and is stored as
                    // 0x5D then 0xFE. That decodes back to about -0.999.
                    reading = reading * 1048576 / 2500d;
                    if (reading > 0x7fff)
                        reading = 0x7fff;
                    else if (reading < -0x8000)
                        reading = -0x8000;
                    break;
                case ThermocoupleTypes.J:
                    reading = reading * 100000 / 124.761273 + 0x231b;
                    if (reading > 0xffff)
                        reading = 0xffff;
                    else if (reading < 0)
                        reading = 0;
                    break;
                case ThermocoupleTypes.K:
                    reading = reading * 100000 / 98.409046 + 0x234f;
                    if (reading > 0xffff)
                        reading = 0xffff;
                    else if (reading < 0)
                        reading = 0;
                    break;
                case ThermocoupleTypes.T:
                    reading = reading * 100000 / 46.3194371 + 0x4997;
                    if (reading > 0xffff)
                        reading = 0xffff;
                    else if (reading < 0)
                        reading = 0;
                    break;
                case ThermocoupleTypes.E:
                    reading = reading * 100000 / 138.931776 + 0x2604;
                    if (reading > 0xffff)
                        reading = 0xffff;
                    else if (reading < 0)
                        reading = 0;
                    break;
                case ThermocoupleTypes.N:
                    reading = reading * 100000 / 82.3998888 + 0x1c47;
                    if (reading > 0xffff)
                        reading = 0xffff;
                    else if (reading < 0)
                        reading = 0;
                    break;
                case ThermocoupleTypes.B:
                    reading = reading * 100000 / 21.4039391 + 0x2a;
                    if (reading > 0xffff)
                        reading = 0xffff;
                    else if (reading < 0)
                        reading = 0;
                    break;
                case ThermocoupleTypes.R:
                    reading = reading * 100000 / 33.2038973 + 0x0628;
                    if (reading > 0xffff)
                        reading = 0xffff;
                    else if (reading < 0)
                        reading = 0;
                    break;
                case ThermocoupleTypes.S:
                    reading = reading * 100000 / 29.5293162 + 0x0713;
                    if (reading > 0xffff)
                        reading = 0xffff;
                    else if (reading < 0)
                        reading = 0;
                    break;
                // None and any unlisted type encode as a raw 0.
                default:
                    reading = 0;
                    break;
            }

            // Rounds to the nearest count. The shifts keep the two's-complement bits, so negative
            // millivolt counts survive the sign test in decoding.
            int temp = (int)Math.Round(reading);
            bytes[offset] = (byte)(temp);
            bytes[offset + 1] = (byte)(temp >> 8);
            return bytes;
        }
    }
}
