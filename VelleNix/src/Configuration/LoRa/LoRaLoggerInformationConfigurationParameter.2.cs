/*
 * Converts the 40-byte device information block to and from a LoRaDeviceInformation value. Both
 * directions use one layout: byte 0 holds the reading length, bytes 1–4 the serial, bytes 5–7 the
 * channel-enable bits and bytes 8–39 the calibration. The constructor seeds defaults with all 24
 * channel bits set, and Clone copies state through the byte form.
 */
using System;
using System.Collections;
using System.Linq;

namespace VelleNix.Configuration.LoRa
{
  internal class LoRaLoggerInformationConfigurationParameter : ConfigurationParameter<LoRaDeviceInformation>
  {
    internal LoRaLoggerInformationConfigurationParameter(int location) : base("Device Information", location, 40)
    {
      Value = new LoRaDeviceInformation
      {
        SerialBytes = new byte[4],
        ChannelsEnabledBits = new BitArray(Enumerable.Repeat((byte)0xFF, 3).ToArray()),
        CalibrationBytes = new byte[32]
      };
      AssociatedCommand = COMCommand.WriteCalibration;
    }

    protected override void TranslateToParameter(byte[] converted)
    {
      // converted must hold at least 40 bytes, or the copies below throw.
      Value.ReadingByteLength = converted[0];
      Array.Copy(converted, 1, Value.SerialBytes, 0, 4);
      var channelsConverted = new byte[3];
      Array.Copy(converted, 5, channelsConverted, 0, 3);
      Value.ChannelsEnabledBits = new BitArray(channelsConverted);
      Value.CalibrationBytes = new byte[32];
      Array.Copy(converted, 8, Value.CalibrationBytes, 0, 32);
    }

    protected override void TranslateToBytes()
    {
      var bytes = new byte[this.Length];
      bytes[0] = this.Value.ReadingByteLength;
      this.Value.SerialBytes.CopyTo(bytes, 1);
      // CopyTo writes one byte per eight bits from offset 5, so only a 24-bit array fits exactly
      // before the calibration bytes.
      this.Value.ChannelsEnabledBits.CopyTo(bytes, 5);
      this.Value.CalibrationBytes.CopyTo(bytes, 8);
      ConfigBytes = bytes;
    }

    internal override ConfigurationParameter Clone()
    {
      ConfigurationParameter clone = new LoRaLoggerInformationConfigurationParameter(this.Location);
      clone.Update(this.GetConfigClone());
      return clone;
    }
  }
}
