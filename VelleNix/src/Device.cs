using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;

using VelleNix.Communications;
using system = System;

namespace VelleNix
{
    #region Bootloader

    /// <summary>
    /// Base class for bootloader interactions
    /// </summary>
    internal abstract partial class Bootloader : BootloaderBase
    {
        /// <summary>
        /// Defines an object containing all the reserved locations for the specific part.
        /// </summary>
        internal readonly ReservedLocations _reservedLocations;

        /// <summary>
        /// How many bytes of token.
        /// </summary>
        protected readonly int _ProgramMemoryLength;

        /// <summary>
        /// The same byte confirms both bootloader entry and each accepted packet.
        /// </summary>
        protected readonly byte ExpectedBootloaderResponse;

        /// <summary>
        /// How many bytes of data to send at a time.
        /// </summary>
        protected readonly int _PacketLength;

        /// <summary>
        /// CommandBootloader handling class.
        /// </summary>
        private CommandBootloader _CommandSet;

        /// <summary>
        /// Returns the bytes the device CRC is calculated over.
        /// </summary>
        /// <returns>The bytes used for the CRC calculation.</returns>
        protected abstract byte[] GetCRCCalculationBytes();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="c">The communications object to use for the bootloader.</param>
        /// <param name="progmemLengthBytes">How many bytes of token.</param>
        /// <param name="pktLengthBytes">How many bytes of data to send at a time.</param>
        /// <param name="expectedResponse">The expected device response to a reset.</param>
        /// <param name="reservedLocations">A list of reserved locations</param>
        internal Bootloader(CommStream c, int progmemLengthBytes, int pktLengthBytes, byte expectedResponse, IEnumerable<ReservedLocation> reservedLocations) : base(c)
        {
            this._reservedLocations = new ReservedLocations(reservedLocations);
            this._ProgramMemoryLength = progmemLengthBytes;
            this._PacketLength = pktLengthBytes;
            this.ExpectedBootloaderResponse = expectedResponse;
            this._CommandSet = new CommandBootloader();
        }

        #region Bootloader

        /// <summary>
        /// Returns the memory map class from the associated firmware.
        /// </summary>
        internal MemoryMapper MemoryMap => this.FirmwareInfo as MemoryMapper;

        /// <summary>
        /// Generates firmware (scrapbook CRC) for the device with the specified hex image.
        /// </summary>
        /// <param name="d">The specified device.</param>
        /// <param name="HEXImage">The hexadecimal image.</param>
        /// <returns>The firmware (scrapbook CRC) for the device with the specified hex image.</returns>
        internal static int GenerateFirmwareCRC(Device d, string HEXImage) => GenerateFirmwareCRC(d.Bootloader as Bootloader, HEXImage);

        /// <summary>
        /// Generates firmware (scrapbook CRC) for the device with the specified hex image.
        /// </summary>
        /// <param name="b">The specified device's bootloader.</param>
        /// <param name="HEXImage">The hexadecimal image.</param>
        /// <returns>The firmware (scrapbook CRC) for the device with the specified hex image.</returns>
        internal static int GenerateFirmwareCRC(Bootloader b, string HEXImage)
        {
            // The image must be loaded first, because the CRC is computed from the loaded
            // FirmwareInfo.
            b.LoadFirmware(HEXImage);
            return b.CalculateDeviceCRC();
        }

        /// <summary>
        /// CCITT CRC (used for device scrapbook)
        /// </summary>
        internal int CalculateDeviceCRC()
        {
            CRCGenerator gen = new CRCGenerator(CRCGenerator.CRCType.CCITT);
            // The generator's output is reversed before the little-endian ToUInt16, so its first
            // byte becomes the high byte. The result is in 0..65535. This is a different byte
            // order and signedness from MemoryMapper.GenerateCRC, so the two values cannot be
            // compared.
            return BitConverter.ToUInt16(gen.Generate(this.GetCRCCalculationBytes()).Reverse().ToArray(), 0);
        }

        /// <summary>
        /// CCITT CRC (used for device scrapbook)
        /// </summary>
        /// <returns>The image CRC.</returns>
        internal virtual int GetImageCRC() => BitConverter.ToUInt16(this.FirmwareInfo.MemoryMap, this.FirmwareInfo.Length - 3);

        /// <summary>
        /// Calls the <see cref="SendMemoryMap(int, int, int)"/> method.
        /// </summary>
        internal override void SendFirmwareToDevice()
        {
            this.SendMemoryMap(0, this._ProgramMemoryLength, this._PacketLength);
        }

        /// <summary>
        /// Reads model info (value at 0x82) from the specified file or stream.
        /// </summary>
        /// <param name="s">The stream of memory mapper data.</param>
        /// <returns>The model information.</returns>
        internal static MemoryMapper LoadModelInformation(Stream s) => (MemoryMapper)DeSerializeFirmwareImage(s);

        /// <summary>
        /// Initializes the stream with the specified firmware.
        /// </summary>
        /// <param name="stream">The stream firmware.</param>
        protected override void Initialize(Stream stream)
        {
            HexParser hf = new HexParser(stream);
            this.FirmwareInfo = new MemoryMapper(hf, this._ProgramMemoryLength);
        }

        /// <summary>
        /// Returns a list of bytes to be sent.
        /// </summary>
        /// <returns>A list of bytes to be sent.</returns>
        internal List<byte> GetFirmwareByteStream()
        {
            var bytesToSend = new List<byte>();
            for (int i = 0; i < this.FirmwareInfo.MemoryMap.Length; i++)
            {
                if (!this._reservedLocations.IsReserved(i))
                {
                    bytesToSend.Add(this.FirmwareInfo.MemoryMap[i]);
                }
            }
            return bytesToSend;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sends a packet of data and checks the error response
        /// </summary>
        /// <param name="Location">The address to send the data</param>
        /// <param name="Length">The length of the data to send</param>
        /// <returns>True if the command succeeded, otherwise false</returns>
        private bool SendPacket(int Location, int Length)
        {
            byte[] command = new byte[Length + 5];
            byte[] response = new byte[1];

            command = new byte[Length + 5];
            // The word address goes little-endian into bytes 0..2. Byte 3 of the int is
            // overwritten by the length on the next line, so only 24 address bits reach the
            // device.
            BitConverter.GetBytes(ByteToWordAddress(Location)).CopyTo(command, 0);

            // The length travels in one byte, so a packet must carry at most 255 data bytes.
            command[3] = (byte)Length;
            for (int b = 0; b < Length; b++)
            {
                // Bytes at or beyond the firmware length are padded with 0xFF so every packet has
                // the full length.
                if (Location + b + 1 > this.FirmwareInfo.Length)
                {
                    command[b + 4] = 255;
                }
                else
                {
                    command[b + 4] = this.FirmwareInfo.MemoryMap[Location + b];
                }
            }

            // This is a two's complement of the low byte of the sum of every earlier byte, so the
            // whole packet sums to 0 mod 256. For example, a sum of 0x1F3 gives 0xF3, so 0x0D is
            // appended. A low byte of 0 yields 256, which wraps to 0. The last slot is still 0
            // when summed, so it does not affect the result.
            command[(Length) + 4] = (byte)(256 - (byte)command.Sum(b => b));

            SendStreamCommand(this._CommandSet.SendBootloaderPacket(command), out response);

            // An empty response counts as failure, the same as a wrong byte, so the caller
            // retries.
            if (response.Length > 0)
            {
                if (response[0] != this.ExpectedBootloaderResponse)
                {
                    DebugOut.WriteLine(nameof(Bootloader), "First 4 bytes send ok, but incorrect data in received packet. Packet sent was " + Location.ToString("X4") + " responded with " + response[0].ToString("X4"));
                    return false;
                }
            }
            else
            {
                DebugOut.WriteLine(nameof(Bootloader), "No response from device");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Program the device memory with a new memory map via the attached bootloader
        /// </summary>
        /// <param name="iStartLocation">Byte address of the program token to start</param>
        /// <param name="iEndLocation">Byte address of the program token to end</param>
        /// <param name="iPacketLength">How much data to send in one packet</param>
        private void SendMemoryMap(int iStartLocation, int iEndLocation, int iPacketLength)
        {
            byte resp = 0x00;

            int i;
            byte[] buf = new byte[2];

            // Keeps requesting bootloader entry until the expected byte comes back. An empty reply
            // simply retries. Once i passes 25, the loop throws before checking that reply.
            for (i = 0; ; i++)
            {
                SendStreamCommand(new Command.CommandStruct(COMCommand.EnterBootloader, 1, 0, 250, 50), out buf);

                if (i > 25)
                {
                    DebugOut.WriteLine(nameof(Bootloader), "Aborting, unable to communicate with bootloader");
                    base.OnProgressChanged(0, 1, 1);
                    throw new BootloaderException(VelleNix.Properties.ExceptionsRes.FailedToCommunicateWithBootloader);
                }
                else if (buf.Length > 0)
                {
                    if (buf[0] == this.ExpectedBootloaderResponse)
                    {
                        break;
                    }
                    else
                    {
                        resp = this.ExpectedBootloaderResponse;
                        DebugOut.WriteLine(nameof(Bootloader), "Bad response. Expected " + resp.ToString() + " got " + buf[0].ToString());
                    }
                }
            }
            // Sending stops at the last non-0xFF byte, so trailing erased memory is never
            // transmitted. An all-0xFF map sends no packets.
            if (iEndLocation > this.MemoryMap.HighestAddress)
            {
                iEndLocation = this.MemoryMap.HighestAddress;
            }
            // After the loop buf[0] always equals ExpectedBootloaderResponse, because that is the
            // only way out besides the throw.
            DebugOut.WriteLine(nameof(Bootloader), "Completed with response code of " + buf[0].ToString("X2"));

            base.OnProgressChanged(0, iEndLocation, 0);
            base.OnStatusChanged(VelleNix.Properties.Resources.UploadingFirmware);

            DebugOut.WriteLine(nameof(Bootloader), "Sending packets...");

            byte TryCnt = 0;
            for (int ByteCounter = iStartLocation; ByteCounter < iEndLocation; ByteCounter += iPacketLength)
            {
                // Only the start address of each packet is tested. A skipped packet also skips the
                // progress report below.
                if (this._reservedLocations.IsReserved(ByteCounter))
                {
                    DebugOut.WriteLine(nameof(Bootloader), string.Format("Skipping over reserved areas at byte {0}", ByteCounter));
                    continue;
                }

                TryCnt = 0;

                // TryCnt resets for every packet. A packet is abandoned with an exception after
                // five failed sends, each of which may itself be retried by the command's
                // DefaultRetries.
                while (!this.SendPacket(ByteCounter, iPacketLength))
                {
                    if (TryCnt > 3)
                    {
                        DebugOut.WriteLine(nameof(Bootloader), "Unable to send data to bootloader, aborting");
                        this.OnProgressChanged(0, 1, 1);
                        throw new BootloaderException(VelleNix.Properties.ExceptionsRes.FailedToSendDataToBootloader);
                    }
                    TryCnt++;
                }
                // Progress is reported every tenth packet. This holds because the start is 0 and
                // ByteCounter stays a multiple of iPacketLength.
                if (ByteCounter % (iPacketLength * 10) == 0)
                {
                    this.OnProgressChanged(0, iEndLocation - 1, ByteCounter);
                }
            }
            DebugOut.WriteLine(nameof(Bootloader), "Closing bootloader...");

            base.OnProgressChanged(0, 1, 1);

            base.OnStatusChanged("Closing Bootloader.\n\rDevice will reset and possibly disconnect.");
            Thread.Sleep(500);

            base.OnProgressChanged(0, 100, 0);
        }

        /// <summary>
        /// Virtual function to send a given command and get response
        /// </summary>
        /// <param name="csCommand">The command to send to the unit.</param>
        /// <param name="abytOutput">The response from the unit (if any)</param>
        protected virtual void SendStreamCommand(Command.CommandStruct csCommand, out byte[] abytOutput)
        {
            this._Stream.SendCommandCollectResponse(csCommand, out abytOutput);
        }

        /// <summary>
        /// Convert a given memory map/value address to the given value as a 'Word', including a triple byte data word for each two bytes 
        /// </summary>
        /// <param name="iAddress">Address to change into a word address</param>
        /// <returns>Byte address converted into word address.</returns>
        internal static int ByteToWordAddress(int iAddress)
        {
            // Three map bytes correspond to two device words. For example, byte 96 becomes word
            // 64, and byte 97 also becomes 64 because division truncates.
            iAddress *= 2;
            iAddress /= 3;
            return iAddress;
        }

        /// <summary>
        /// Convert a given value address to a given byte address in the case of a triple byte data word for each two bytes 
        /// </summary>
        /// <param name="iByteAddr">Byte address to change into a word address</param>
        /// <returns>Word address converted into byte address.</returns>
        internal static int WordAddressToByte(int iByteAddr)
        {
            // This is the inverse of ByteToWordAddress. For example, word 64 becomes byte 96. Odd
            // word addresses truncate, so 65 becomes 97.
            iByteAddr *= 3;
            iByteAddr /= 2;
            return iByteAddr;
        }
        #endregion
        #region Data
        #region Classes
        /// <summary>
        /// CommandBootloader class to handle sending and receiving commands for a device, with specific overrides for Bootloader.
        /// </summary>
        internal class CommandBootloader : Command2000Series
        {
            #region Commands

            /// <summary>
            /// Send a packet of data to the bootloader
            /// </summary>
            /// <param name="b">The data to send</param>
            /// <returns>Command.CommandStruct</returns>
            internal Command.CommandStruct SendBootloaderPacket(byte[] b) => new Command.CommandStruct(b, _ResponseLength, 0, base.ByteReceiveTimeout, DefaultRetries);

            #endregion

            #region Overrides
            /// <summary>
            /// Constructor, initializes with overridden values
            /// </summary>
            /// <summary>
            /// Bytes the bootloader answers a packet with.
            /// </summary>
            private const int _ResponseLength = 1;

            internal CommandBootloader()
                : base(false)
            {
                // These values apply only to bootloader packets. Retries configured here stack
                // with the per-packet loop in SendMemoryMap.
                base.RequiresValidation = false;
                base.ByteSendPauseDuration = 200;
                base.ByteReceiveTimeout = 1000;
                base.DefaultRetries = 1;
                base.ConfigurationLength = 512;
            }

            #endregion
        }

        /// <summary>
        /// Bitwise parse of Intel Hex format
        /// </summary>
        internal class HexParser
        {
            /// <summary>
            /// Predefined Intex Hex Record Types
            /// </summary>
            internal enum enumHEXdType
            {
                DATA_RECORD = 0x00,

                EOF_RECORD = 0x01,

                EXTENDED_LINEAR_ADDRESS_RECORD = 0x04
            }

            /// <summary>
            /// The records to process.
            /// </summary>
            private List<HEXRecord> _Records;

            /// <summary>
            /// Opens a stream and splits the records by reading each line.
            /// </summary>
            /// <param name="s">The stream to parse.</param>
            internal HexParser(Stream s)
            {
                this.SetRecords(new List<HEXRecord>());
                HEXRecord rec;
                // Disposing the StreamReader also closes the caller's stream, so the stream cannot
                // be reused after parsing.
                using (StreamReader sr = new StreamReader(s))
                {
                    // Lines are read until an EOF record is parsed. The input must contain one,
                    // and every line before it must pass the checksum or the constructor throws.
                    do
                    {
                        var line = sr.ReadLine(); // Read the next line from the stream
                        rec = new HEXRecord(line); // Parses a line from an input stream by calling the record constructor
                        this.Records.Add(rec);
                    } while (rec.DataType != enumHEXdType.EOF_RECORD);
                }
            }

            /// <summary>
            /// List of Intel hex records.
            /// </summary>
            internal List<HEXRecord> Records => this._Records;

            /// <summary>
            /// Sets the records.
            /// </summary>
            /// <param name="value">List of hex records.</param>
            private void SetRecords(List<HEXRecord> value) => this._Records = value;

            /// <summary>
            /// Returns a single hex record.
            /// </summary>
            /// <param name="iIndex">Record number to return.</param>
            internal HEXRecord this[int iIndex]
            {
                get
                {
                    return this.Records[iIndex];
                }
            }

            /// <summary>
            /// Gets the highest memory value from the hex records.
            /// </summary>
            /// <returns>The highest address in the records.</returns>
            internal int HighestAddress
            {
                get
                {
                    int offset = 0;
                    int highest = 0;
                    int len = 0;
                    foreach (var rec in this.Records)
                    {
                        switch (rec.DataType)
                        {
                            // The scan stops at the EOF record or at any record type not listed in
                            // the enum, so later records are ignored.
                            case enumHEXdType.EOF_RECORD:
                                return highest + len;

                            case enumHEXdType.DATA_RECORD:
                                // Tracks the record with the highest start address and adds that
                                // record's scaled length. This is not necessarily the largest end
                                // address.
                                if (rec.Address + offset > highest)
                                {
                                    highest = rec.Address + offset;
                                    len = rec.Length * 0x03 / 4;
                                }
                                break;

                            case enumHEXdType.EXTENDED_LINEAR_ADDRESS_RECORD:
                                offset = (((rec.Data[0] << 0x18) + (rec.Data[1] << 0x10)) * 0x03) / 0x04;
                                break;

                            default:
                                return highest + len;
                        }
                    }
                    return highest + len;
                }
            }

            /// <summary>
            /// A single Intel hex record (one line from the format)
            /// </summary>
            internal class HEXRecord
            {
                private int _Address;
                /// <summary>
                /// Sets the address.
                /// </summary>
                /// <param name="value">The address to set.</param>
                private void SetAddress(int value) => this._Address = value;

                private int _Length;
                /// <summary>
                /// Sets the length.
                /// </summary>
                /// <param name="value">The length to set.</param>
                private void SetLength(int value) => this._Length = value;

                private enumHEXdType _DataType;
                /// <summary>
                /// Sets the datype.
                /// </summary>
                /// <param name="value">The datatype to set.</param>
                private void SetDataType(enumHEXdType value) => this._DataType = value;

                private byte[] _Data;
                /// <summary>
                /// Sets the data.
                /// </summary>
                /// <param name="value">The data to set.</param>
                private void SetData(byte[] value) => this._Data = value;

                private byte _CRC;
                /// <summary>
                /// Sets the CRC.
                /// </summary>
                /// <param name="value">The crc to set.</param>
                private void SetCRC(byte value) => this._CRC = value;

                /// <summary>
                /// Constructor that parses a the record out of a string
                /// </summary>
                /// <param name="srcLine">text to parse as the intex hex record.</param>
                internal HEXRecord(string srcLine)
                {
                    // The checksum is verified before any field is parsed, so a bad line throws
                    // ArgumentException without partial data.
                    if (this.CheckSumTest(srcLine))
                    {
                        this.SetLength(String2HEX(srcLine.Substring(0x01, 0x02)));
                        // The file address counts four bytes for every three kept in the map, so
                        // it is scaled by 3/4. For example, 0x0100 (256) becomes 192. Integer
                        // division truncates any remainder.
                        this.SetAddress((String2HEXWord(srcLine.Substring(0x03, 0x04)) * 0x03) / 0x04);
                        this.SetDataType((enumHEXdType)String2HEX(srcLine.Substring(0x07, 0x02)));
                        // A zero-length record keeps Data null. A type 04 record must therefore
                        // carry at least two data bytes before its offset is read.
                        if (this.Length > 0)
                        {
                            this.SetData(new byte[this.Length]);
                            for (int b = 0; b < this.Length * 2; b += 2)
                            {
                                // Data pairs start at character 9, after ':', length, address and
                                // type. A declared length longer than the line makes Substring
                                // throw.
                                byte x = String2HEX(srcLine.Substring(b + 9, 0x02));
                                this.Data[b / 2] = x;
                            }
                        }
                        // The checksum is always taken from the last two characters, independent
                        // of the declared length.
                        this.SetCRC(String2HEX(srcLine.Substring(srcLine.Length - 2, 0x02)));
                    }
                    else
                    {
                        throw new system.ArgumentException(VelleNix.Properties.ExceptionsRes.InvalidChecksum, nameof(srcLine));
                    }
                }

                /// <summary>
                /// The starting address of the hex record.
                /// </summary>
                public int Address => this._Address;

                /// <summary>
                /// The length of the hex record.
                /// </summary>
                public int Length => this._Length;

                /// <summary>
                /// The datatype of the record, indicating if it is the End of file or not.
                /// </summary>
                public enumHEXdType DataType => this._DataType;

                /// <summary>
                /// The data in the record.
                /// </summary>
                public byte[] Data => this._Data;

                /// <summary>
                /// The checksum of the record.
                /// </summary>
                public byte CRC => this._CRC;

                /// <summary>
                /// Gets the checksum of the entire record.
                /// </summary>
                /// <param name="str">The record to parse.</param>
                /// <returns>Checksum of indicated record.</returns>
                internal static byte GetChecksum(string str)
                {
                    int intTot = 0; ;
                    int intHEX;
                    int intCnt;
                    // Sums every byte pair after ':' up to the trailing checksum. For example,
                    // ":00000001FF" sums to 0x01, and 0x100-0x01 gives 0xFF.
                    for (intCnt = 1; intCnt < (str.Length - 2); intCnt += 2)
                    {
                        intHEX = String2HEX(str.Substring(intCnt, 0x02));
                        intTot += intHEX;
                    }
                    // When the low byte of the total is 0, 0x100 wraps to 0 in the byte cast.
                    return (byte)(0x100 - (intTot & 0xFF));
                }

                /// <summary>
                /// Converts the hex string to a 2 byte array (word)
                /// </summary>
                /// <param name="strHEX">hex string</param>
                /// <returns>Word equivalent of hex input.</returns>
                private static byte String2HEX(string strHEX) => byte.Parse(strHEX, NumberStyles.AllowHexSpecifier);

                /// <summary>
                /// Converts the hex string to a 4 byte array (double word)
                /// </summary>
                /// <param name="strHEX">hex string</param>
                /// <returns>Double word equivalent of hex input.</returns>
                private int String2HEXWord(string strHEX) => int.Parse(strHEX, NumberStyles.AllowHexSpecifier);

                /// <summary>
                /// Checks to make sure the checksum of the hex record is correct.
                /// </summary>
                /// <param name="strLine">The record to test.</param>
                /// <returns>True if the checksum ofthe record is correct, otherwise false.</returns>
                private bool CheckSumTest(string strLine)
                {
                    int chksum;

                    // 11 is the minimum: ':' plus two characters each for length, address high,
                    // address low, type and checksum.
                    if (strLine.Length < 11)
                    {
                        return false; // not possibly long enough for any line
                    }
                    if (strLine[0] != ':')
                    {
                        return false; // originating : must exist
                    }
                    // ':' plus whole byte pairs always gives an odd character count.
                    if (strLine.Length % 2 == 0)
                    {
                        return false; // lines are based on byte length, excluding the :, so must be odd # of chars
                    }

                    byte srcChksum = GetChecksum(strLine); // direct output of checksum from the source line
                    byte verifyChksum = String2HEX(strLine.Substring(strLine.Length - 2, 0x02));
                    if ((chksum = verifyChksum) == srcChksum)
                    {
                        return true;
                    }

                    return false;
                }
            }
        }

        [Serializable()]
        internal class MemoryMapper : FirmwareFileInfo, ISerializable
        {
            /// <summary>
            /// Instantiate class from a string (generally a single line) of text that represents an intel hex entry
            /// </summary>
            /// <param name="hexParser">Structured information of the hex entries</param>
            /// <param name="iMemlength">Total length (in bytes) of the memory</param>
            internal MemoryMapper(HexParser hexParser, int iMemlength)
                : base(new byte[iMemlength])
            {
                this.Parser = hexParser;
                int offset = 0;
                this.MemoryMap = new byte[iMemlength];
                // Unwritten gaps start as 0xFF, so bytes no record covers are sent and checksummed
                // as 0xFF. HighestAddress also relies on 0xFF meaning unprogrammed.
                for (int i = 0x00; i < this.MemoryMap.Length; i++)
                {
                    this.MemoryMap[i] = 0x0FF;
                }

                int ii;
                int pos;
                foreach (HexParser.HEXRecord rec in hexParser.Records)
                {
                    switch (rec.DataType)
                    {
                        case HexParser.enumHEXdType.DATA_RECORD:
                            pos = 0;
                            // A record starting at or past the end of the map is skipped without
                            // error. A record that starts inside the map but runs past its end
                            // throws below.
                            if (rec.Address + offset < iMemlength)
                            {
                                for (ii = 0; ii < rec.Length; ii++)
                                {
                                    // Only the first three of every four record bytes are stored;
                                    // the fourth is dropped, so a 16-byte record fills 12 map
                                    // bytes. This is why addresses and lengths from the file are
                                    // scaled by 3/4.
                                    if ((ii % 4) != 3)
                                    {
                                        if ((rec.Address + pos + offset) >= MemoryMap.Length)
                                        {
                                            throw new BootloaderException(VelleNix.Properties.ExceptionsRes.IncompatibleFirmwareImage);
                                        }
                                        this.MemoryMap[rec.Address + pos++ + offset] = rec.Data[ii];
                                    }
                                }
                            }
                            break;

                        case HexParser.enumHEXdType.EXTENDED_LINEAR_ADDRESS_RECORD:
                            // The upper 16 address bits are Data[0..1] shifted into place and then
                            // scaled by 3/4 like record addresses. For example, 00 01 gives
                            // 0x10000, which becomes 49152 map bytes. The offset applies to every
                            // later data record until the next type 04 record.
                            offset = (((rec.Data[0] << 24) + (rec.Data[1] << 16)) * 3) / 4; // offset is in bytes and must be represented by value
                            break;
                    }
                }
                this.Checksum = GenerateCRC();
            }

            internal MemoryMapper(SerializationInfo info, StreamingContext context) : base(info, context)
            {
                // The checksum is recomputed over the restored map and compared. A mismatch
                // rejects the file as corrupt instead of loading an altered image.
                this.Checksum = info.GetInt32("Checksum");
                if (this.Checksum != GenerateCRC())
                {
                    throw new FileLoadException(VelleNix.Properties.ExceptionsRes.FileCorrupt);
                }
            }

            private int _Checksum;
            internal int Checksum
            {
                get { return this._Checksum; }
                private set { this._Checksum = value; }
            }

            internal int HighestAddress
            {
                get
                {
                    // Returns one past the last non-0xFF byte, so 0 means no programmed bytes were
                    // found.
                    for (int i = Length - 1; i > 0; i--)
                    {
                        if (MemoryMap[i] != 0xff)
                        {
                            return (i + 1);
                        }
                    }
                    return 0;
                }
            }

            private HexParser _Parser;
            /// <summary>
            /// Gets the memory map parser.
            /// </summary>
            internal HexParser Parser
            {
                get { return _Parser; }
                private set { _Parser = value; }
            }

            /// <summary>
            /// Places the model information and reserved memory segments to the memorymap
            /// </summary>
            /// <param name="modelInfo">Model info to save in the memory map</param>
            /// <param name="strModelNum">The model number in string format</param>
            /// <param name="_reservedLocations">Reserved locations in memory that will not be overwritten</param>
            /// <param name="rev">The firmware revision object</param>
            internal void FinalizeMemoryMap(ModelInformation modelInfo, string strModelNum, ReservedLocations _reservedLocations, ModelRevision rev)
            {
                // Model information is written first, and reserved ranges are applied after it.
                // Any model data that lands in a reserved range is therefore replaced.
                FinalizeMemoryMap(modelInfo, strModelNum, rev);

                for (int i = 0; i < MemoryMap.Length; i++)
                {
                    if (_reservedLocations.IsReserved(i))
                    {
                        // Inside reserved ranges, bytes at indices divisible by 3 become 0x70 and
                        // all others become 0xFF. This overwrites whatever the image held there.
                        if (i % 3 == 0)
                        {
                            MemoryMap[i] = 0x70;
                        }
                        else
                        {
                            MemoryMap[i] = 0xFF;
                        }
                    }
                }
                // This must run after the reserved bytes are rewritten, because the map has
                // changed and the serialized checksum has to match it on load.
                this.Checksum = GenerateCRC();
            }

            /// <summary>
            /// Places the model information and reserved memory segments to the memorymap
            /// </summary>
            /// <param name="d">The device whose model information and name are saved in the memory map</param>
            /// <param name="_reservedLocations">Reserved locations in memory that will not be overwritten</param>
            /// <param name="rev">The firmware revision object</param>
            internal void FinalizeMemoryMap(Device d, ReservedLocations _reservedLocations, ModelRevision rev)
            {
                FinalizeMemoryMap(d.ModelInformation, d.Name, _reservedLocations, rev);
            }

            /// <summary>
            /// Generates a checksum of the entire memory space
            /// </summary>
            /// <returns>A checksum of the entire memory space</returns>
            private int GenerateCRC()
            {
                CRCGenerator gen = new CRCGenerator(CRCGenerator.CRCType.CCITT);
                // This is read as a signed Int16 without reversing, so the stored Checksum can be
                // negative. Serialization and the deserialization check both use this same form.
                return BitConverter.ToInt16(gen.Generate(this.MemoryMap), 0x00);
            }

            public override void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                base.GetObjectData(info, context);
                info.AddValue("Checksum", Checksum);
            }
        }

        internal class ReservedLocation
        {
            internal ReservedLocation(int start, int length)
            {
                this.StartAddress = start;
                this.Length = length;
            }

            private int _Start;
            internal int StartAddress
            {
                get { return (this._Start); }
                private set { (this._Start) = value; }
            }

            private int _len;
            internal int Length
            {
                get { return (this._len); }
                private set { (this._len) = value; }
            }

            internal int EndAddress => StartAddress + Length;

            /// <summary>
            /// The range is half-open. Start 0x100 with length 0x10 covers 0x100 to 0x10F, and a
            /// length of 0 reserves nothing.
            /// </summary>
            internal bool Intersects(int address) => (address >= StartAddress) && (address < EndAddress);
        }
        internal partial class ReservedLocations : List<ReservedLocation>
        {
            /// <summary>
            /// True if any range covers the address. An empty list reserves nothing.
            /// </summary>
            internal bool IsReserved(int address) => Exists(r => r.Intersects(address));
        }
        #endregion
        #endregion
    }

    #endregion Bootloader

    #region Bootloaders

    /// <summary>
    /// Class for Bootloader instance for 2000 Series Devices.
    /// </summary>
    internal partial class Bootloader2000Series : Bootloader
    {
        /// <summary>
        /// Overrides Object.ToString to provide more descriptive text by default.
        /// </summary>
        /// <returns>Descriptive text for the object</returns>
        public override string ToString() => ("2000 Series Bootloader");

        protected override byte[] GetCRCCalculationBytes()
        {
            // The last three bytes are left out of the CRC. GetImageCRC reads the stored CRC from
            // the first two of those bytes, so the CRC never covers itself.
            var seg1 = new byte[this.FirmwareInfo.Length - 3];
            Array.Copy(this.FirmwareInfo.MemoryMap, seg1, this.FirmwareInfo.Length - 3);
            return seg1;
        }
    }

    /// <summary>
    /// Class for Bootloader instance for Bluetooth Temperature Devices.
    /// </summary>
    internal partial class BootloaderBTemp : Bootloader
    {
        /// <summary>
        /// No bytes are supplied, so the device CRC for this model is computed over an empty input
        /// whatever image is loaded.
        /// </summary>
        protected override byte[] GetCRCCalculationBytes() => new byte[0];

        /// <summary>
        /// Overrides Object.ToString to provide more descriptive text by default.
        /// </summary>
        /// <returns>Descriptive text for the object</returns>
        public override string ToString() => ("BTemp Bootloader");
    }

    /// <summary>
    /// Class for Bootloader instance for Bluetooth Temperature Devices with an lcd.
    /// </summary>
    internal partial class BootloaderBTempLcd : Bootloader
    {
        protected override byte[] GetCRCCalculationBytes() => new byte[0];

        /// <summary>
        /// Overrides Object.ToString to provide more descriptive text by default.
        /// </summary>
        /// <returns>Descriptive text for the object</returns>
        public override string ToString() => ("BTemp LCD Bootloader");
    }
    #endregion Bootloaders
}
