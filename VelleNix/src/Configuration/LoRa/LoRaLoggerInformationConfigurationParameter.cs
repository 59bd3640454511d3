/*
 * Maps a 40-byte logger-information block to a LoRaDeviceInformation value and back. Offset 0
 * holds a one-byte reading length, offsets 1 to 4 the serial bytes, 5 to 7 the channel-enable bits
 * and 8 to 39 the calibration bytes; 1 + 4 + 3 + 32 gives the 40-byte length.
 */
using System;
using System.Collections;
using System.Linq;

namespace VelleNix.Configuration.LoRa {
    internal class LoRaLoggerInformationConfigurationParameter : ConfigurationParameter<LoRaDeviceInformation> {
        internal LoRaLoggerInformationConfigurationParameter(int location) : base("LoRaDeviceInformation", location, 40) {
            // By default all 24 channel bits (three 0xFF bytes) are set, and the serial and
            // calibration bytes are zero.
            Value = new LoRaDeviceInformation {
                SerialBytes           = new byte[4],
                ChannelsEnabledBits   = new BitArray(Enumerable.Repeat((byte)0xFF, 3).ToArray()),
                CalibrationBytes      = new byte[32]
            };
            AssociatedCommand = COMCommand.WriteCalibration;
        }

        protected override void TranslateToParameter(byte[] raw) {
            Value.ReadingByteLength = raw[0];

            Array.Copy(raw,  1, Value.SerialBytes,     0, 4);

            byte[] byteArr = new byte[3];
            Array.Copy(raw,  5, byteArr, 0, 3);

            // Each of the three bytes gives 8 channel bits, lowest bit first, so byte 5 covers
            // channels 0 to 7.
            Value.ChannelsEnabledBits = new BitArray(byteArr);
            Value.CalibrationBytes        = new byte[32];
            Array.Copy(raw,  8, Value.CalibrationBytes,        0, 32);
        }

        protected override void TranslateToBytes() {
            byte[] raw = new byte[Length];

            raw[0] = Value.ReadingByteLength;

            Value.SerialBytes.CopyTo(raw, 1);

            Value.ChannelsEnabledBits.CopyTo(raw, 5);

            Value.CalibrationBytes.CopyTo(raw, 8);

            ConfigBytes = raw;
        }

        internal override ConfigurationParameter Clone() {
            LoRaLoggerInformationConfigurationParameter parameter = new LoRaLoggerInformationConfigurationParameter(Location);
            parameter.Update(GetConfigClone());
            return parameter;
        }
    }
}
