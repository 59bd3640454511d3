/*
 * Replaces the packet layout of the standard 128 device for models that use three-byte start and
 * stop addresses. LoadPacketParameters derives the packet data length from the model's memory
 * size, raises it to MinPacketSize and keeps it between 256 bytes and 16 KB. It then records the
 * byte positions of the frame header, packet header, data and validation byte.
 */
namespace VelleNix
{
    internal abstract class Device_Standard128Reduced : Device_Standard128
    {
        internal Device_Standard128Reduced(ModelInformation info)
            : base(info)
        {
            this.AddressByteLength = 3;                 // three-byte start and stop addresses
        }

        protected override void LoadPacketParameters()
        {
            int packetDataLength = 0;

            if (this.ModelInformation.Memory > 0)
            {
                // 12-bit : 4K device : 16 bytes = 256*2^4 1byte/sample 16 samples consumed per read
                var reads4k = System.Math.Log(this.ModelInformation.Memory / 256) / System.Math.Log(2);
                packetDataLength = 1 << (int)reads4k;
            }

            // Memory of 0 leaves the length at 0, so the length becomes MinPacketSize, then at
            // least 256.
            if (packetDataLength < this.MinPacketSize)
            {
                packetDataLength = this.MinPacketSize;
            }

            // Ensure max packet data isn't exceeded
            if (packetDataLength < 256) // min
            {
                packetDataLength = 256;
            }
            else if (packetDataLength > 16 * 1024) // max
            {
                packetDataLength = 16 * 1024;
            }

            // With 1024 data bytes the packet is 1028 bytes. The data sits at offset 3 and the
            // validation byte at offset 1027.
            int totalPacketSize = packetDataLength + 4; // header + control bytes + footer
            byte[] packetHeader = new byte[2];
            packetHeader[0] = 0xAA;
            packetHeader[1] = 0xAA;

            this.PacketParameters.Clear();
            this.PacketParameters.Add(PacketParameterKey.Packet, new structPacketParameters { Location = 0, Length = totalPacketSize });
            this.PacketParameters.Add(PacketParameterKey.FrameHeader, new structPacketParameters { Location = 0, Length = packetHeader.Length, Bytes = packetHeader });
            this.PacketParameters.Add(PacketParameterKey.PacketHeader, new structPacketParameters { Location = 2, Length = 1 });
            this.PacketParameters.Add(PacketParameterKey.DataContent, new structPacketParameters { Location = 3, Length = packetDataLength });
            this.PacketParameters.Add(PacketParameterKey.Validation, new structPacketParameters { Location = totalPacketSize - 1, Length = 1 });
        }
    }
}
