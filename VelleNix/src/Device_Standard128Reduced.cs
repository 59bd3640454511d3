/*
 * Sets 3-byte addressing and builds the packet layout from the model's memory size. The layout is
 * a power-of-two data block framed by a two-byte 0xAA header, one packet header byte and one
 * trailing validation byte.
 */
using VelleNix.Channels;
using System;

namespace VelleNix
{
    internal abstract class Device_Standard128Reduced : Device_Standard128
    {
        #region internal methods

        internal Device_Standard128Reduced(ModelInformation modelInformation) : base(modelInformation)
        {
            AddressByteLength = 3;
        }

        #endregion

        protected override void LoadPacketParameters()
        {
            int packetDataLength = 0;
            if (ModelInformation.Memory > 0)
            {
                // The data length is the largest power of two not above Memory/256, so 1048576
                // gives 4096. It is then raised to MinPacketSize and held within 256 to 16384.
                double power = Math.Log(ModelInformation.Memory / 256) / Math.Log(2);
                packetDataLength = 1 << (int)power;
            }

            if (packetDataLength < MinPacketSize)
            {
                packetDataLength = MinPacketSize;
            }

            if (packetDataLength < 256) packetDataLength = 256;
            else if (packetDataLength > 16384) packetDataLength = 16384;

            // Four bytes of framing surround the data, so 4096 gives a 4100-byte packet with
            // validation at index 4099.
            int fullPacketLength = packetDataLength + 4;
            var frameHeaderBytes = new byte[2] { 0xAA, 0xAA };

            PacketParameters.Clear();
            PacketParameters.Add(Device.PacketParameterKey.Packet, new structPacketParameters() { Location = 0, Length = fullPacketLength });
            PacketParameters.Add(Device.PacketParameterKey.FrameHeader, new structPacketParameters() { Location = 0, Length = 2, Bytes = frameHeaderBytes });
            PacketParameters.Add(Device.PacketParameterKey.PacketHeader, new structPacketParameters() { Location = 2, Length = 1 });
            PacketParameters.Add(Device.PacketParameterKey.DataContent, new structPacketParameters() { Location = 3, Length = packetDataLength });
            PacketParameters.Add(Device.PacketParameterKey.Validation, new structPacketParameters() { Location = fullPacketLength - 1, Length = 1 });
        }
    }
}
