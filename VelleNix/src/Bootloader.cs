/*
 * Loads a firmware image, either Intel HEX text or a gzip-compressed serialized image, into a
 * fixed-size program-memory byte array and uploads it to a device bootloader over a CommStream.
 * HexParser reads HEX records up to the EOF record. MemoryMapper fills an array preset to 0xFF
 * from the data records, drops every fourth data byte, applies extended linear address offsets and
 * keeps a CRC that is rechecked on deserialization. LoadHEX sets _MemoryMap, and the CRC,
 * compatibility, serialization and upload methods all read it, so an image must be loaded first.
 * Reserved address ranges are skipped during upload and overwritten with fixed fill bytes when an
 * image is finalized for serialization.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using VelleNix.Communications;

namespace VelleNix
{
    internal abstract partial class Bootloader
    {
        /// <summary>
        /// Memory map of the loaded firmware image
        /// </summary>
        internal Bootloader.MemoryMapper _MemoryMap;
        /// <summary>
        /// Address ranges, in memory-map byte positions, that are not part of the burned image;
        /// built once in the constructor and consulted by GetFirmwareByteStream, SendMemoryMap and
        /// FinalizeMemoryMap.
        /// </summary>
        readonly internal Bootloader.ReservedLocations _reservedLocations;

        /// <summary>
        /// Progress changed event handler.
        /// </summary>
        internal event BootloaderProgressChangedEventHandler ProgressChanged;

        /// <summary>
        /// Status changed event handler.
        /// </summary>
        internal event BootloaderStatusChangedEventHandler StatusChanged;

        /// <summary>
        /// Represents the method used to handle callbacks for the status changed event.
        /// </summary>
        public delegate void BootloaderStatusChangedEventHandler(string message);

        /// <summary>
        /// Represents the method used to handle callbacks for the progress changed event.
        /// </summary>
        public delegate void BootloaderProgressChangedEventHandler(int min, int max, int progress);

        /// <summary>
        /// Every device exchange in this class goes through this stream via SendStreamCommand.
        /// </summary>
        CommStream _Stream;
        /// <summary>
        /// Size in bytes of the memory map built from HEX input and the end location that SendHEX
        /// passes. HEX data whose record start lies at or beyond this size is ignored.
        /// </summary>
        protected readonly int _ProgramMemoryLength;
        /// <summary>
        /// First response byte the device must return, both to the handshake command in
        /// SendMemoryMap and after each packet in SendPacket.
        /// </summary>
        protected readonly byte ExpectedBootloaderResponse;
        /// <summary>
        /// Number of memory-map bytes per packet. SendPacket writes it into a single header byte,
        /// so values above 255 are truncated there.
        /// </summary>
        protected readonly int _PacketLength;
        /// <summary>
        /// Holds the timeouts and retry settings used when building packet commands.
        /// </summary>
        CommandBootloader _CommandSet;

        /// <summary>
        /// Returns the model information type that this MemoryMapper was created for.
        /// </summary>
        internal ModelInformation SupportedModel
        {
            // Reads through _MemoryMap, so an image must be loaded first. A map built straight
            // from HEX input never has this set and returns null until FinalizeMemoryMap runs.
            get { return _MemoryMap.SupportedModel; }
        }


        /// <summary>
        /// Returns the minimum firmware revision required for this firmware.
        /// </summary>
        internal ModelRevision MinSupported
        {
            // Set only by FinalizeMemoryMap or when deserializing a file with version above 1;
            // otherwise null, which CheckImageCompatibility allows.
            get { return _MemoryMap.MinSupported; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="c"></param>
        /// <param name="progmemLengthBytes"></param>
        /// <param name="pktLengthBytes"></param>
        /// <param name="expectedResponse"></param>
        /// <param name="reservedLocations"></param>
        internal Bootloader(CommStream c, int progmemLengthBytes, int pktLengthBytes, byte expectedResponse, IEnumerable<ReservedLocation> reservedLocations)
        {
            _Stream = c;
            // The List base constructor copies the given ranges, so later changes to the caller's
            // collection do not affect this bootloader.
            _reservedLocations = new Bootloader.ReservedLocations(reservedLocations);
            _ProgramMemoryLength = progmemLengthBytes;
            _PacketLength = pktLengthBytes;
            this.ExpectedBootloaderResponse = expectedResponse;
            // One command set is shared by every packet sent through this instance.
            _CommandSet = new CommandBootloader();
        }

        /// <summary>
        /// Gets the CRC calculation bytes.
        /// </summary>
        /// <returns></returns>
        protected abstract byte[] GetCRCCalculationBytes();

        /// <summary>
        /// Raises the status changed event.
        /// </summary>
        /// <param name="status">Status message.</param>
        protected virtual void OnStatusChanged(string status)
        {
            // The null check keeps a raise with no subscribers from throwing; handlers run
            // synchronously on the calling thread, including during the upload loop.
            if (StatusChanged != null)
            {
                StatusChanged(status);
            }
        }

        /// <summary>
        /// Raises the progress changed event.
        /// </summary>
        /// <param name="min">Minimum value.</param>
        /// <param name="max">Maximum value.</param>
        /// <param name="progress">Progress value.</param>
        protected virtual void OnProgressChanged(int min, int max, int progress)
        {
            if (ProgressChanged != null)
            {
                ProgressChanged(min, max, progress);
            }
        }

        /// <summary>
        /// Generates the CRC of a firmware image
        /// </summary>
        /// <param name="d"></param>
        /// <param name="HEXImage"> HEX Image </param>
        /// <returns></returns>
        internal static Int32 GenerateFirmwareCRC(Device d, string HEXImage)
        {
            // Uses the device's own bootloader, which keeps the loaded image in its _MemoryMap
            // after the call.
            return GenerateFirmwareCRC(d.Bootloader, HEXImage);
        }

        /// <summary>
        /// Generates the CRC of a firmware image
        /// </summary>
        /// <param name="b"></param>
        /// <param name="HEXImage"> HEX Image </param>
        /// <returns></returns>
        internal static Int32 GenerateFirmwareCRC(Bootloader b, string HEXImage)
        {
            // Loading replaces b's memory map, so the CRC reflects this file. Any image b held
            // before is discarded.
            b.LoadHEX(HEXImage);
            // The CRC covers only the bytes the subclass returns from GetCRCCalculationBytes, not
            // necessarily the whole map.
            return b.CalculateDeviceCRC();
        }

        /// <summary>
        /// Creates a firmware image from the specified HEX image
        /// </summary>
        /// <param name="d"></param>
        /// <param name="HEXImage">HEX Image</param>
        /// <param name="Output">Output Image</param>
        /// <param name="minSupported">Minimum firmware revision required to apply the image</param>
        internal void SerializeBootImage(Device d, string HEXImage, string Output, ModelRevision minSupported)
        {
            SerializeBootImage(d.ModelInformation, d.Name, HEXImage, Output, minSupported);
        }
        /// <summary>
        /// Order matters: load the image, then stamp model, name and minimum revision and fill
        /// reserved bytes, then write the file.
        /// </summary>
        internal void SerializeBootImage(ModelInformation m, string name, string HEXImage, string Output, ModelRevision minSupported)
        {
            LoadHEX(HEXImage);
            // Finalizing recomputes the stored checksum after reserved bytes are overwritten. The
            // deserialization constructor rejects a file whose checksum does not match its memory
            // bytes.
            _MemoryMap.FinalizeMemoryMap(m, name, _reservedLocations, minSupported);
            Serialize(Output);
        }
        internal static void SerializeBootImage(ModelInformation m,string name, string HEXImage, string Output, Type bootloaderType, ModelRevision minSupported)
        {
            // With null arguments this needs a constructor without parameters that the NonPublic
            // instance binding flags can find. If the created object is not a Bootloader, the `as`
            // cast yields null and the next line throws NullReferenceException.
            Bootloader b = Activator.CreateInstance(bootloaderType, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, null, Thread.CurrentThread.CurrentCulture) as Bootloader;
            b.SerializeBootImage(m, name, HEXImage, Output, minSupported);

        }

        /// <summary>
        /// Checks whether or not this firmware image is compatible with the given device
        /// </summary>
        /// <param name="deviceModel"></param>
        /// <exception cref="BootloaderException">Exception throw when device/firmware pair is found to be incompatible</exception>
        internal void CheckImageCompatibility(ModelInformation deviceModel)
        {
            // Older images are not allowed here, so a device already running a newer revision than
            // the image is rejected.
            CheckImageCompatibility(deviceModel, false);
        }

        /// <summary>
        /// Checks the formware compatibility
        /// </summary>
        /// <param name="revision">The revision</param>
        /// <param name="AllowOlderFirmware">Whether to allow older firmware</param>
        internal void CheckImageCompatibility(ModelRevision revision, bool AllowOlderFirmware)
        {
            // Here revision is the device's current revision and SupportedModel is the image's.
            // Major numbers must match exactly: image 3.x on a device at 2.x throws.
            if (revision.Major != SupportedModel.Revision.Major)
            {
                throw new BootloaderException(Properties.ExceptionsRes.IncompatibleFirmwareRevision);
            } 

            // Only Minor is compared, because Major is already known to be equal. For example,
            // MinSupported 2.5 with a device at 2.3 throws, and a device at 2.5 passes.
            if (MinSupported != null && revision.Minor < MinSupported.Minor)
            {
                throw new BootloaderException(String.Format(Properties.ExceptionsRes.FirmwareRevisionRequiredToApplyUpgradeFormat, MinSupported));
            }

            // When downgrades are off, a device newer than the image is rejected. With the image
            // at 2.4A, a device at 2.5 or at 2.4B throws, and a device at 2.4A or 2.3 passes.
            if (!AllowOlderFirmware)
            {
                if (revision.Minor > SupportedModel.Revision.Minor)
                {
                    throw new BootloaderException(Properties.ExceptionsRes.ExistingFirmwareIsNewer);
                }

                if (revision.Minor == SupportedModel.Revision.Minor && revision.Letter > SupportedModel.Revision.Letter)
                {
                    throw new BootloaderException(Properties.ExceptionsRes.ExistingFirmwareIsNewer);
                }
            }
        }

        /// <summary>
        /// Checks the formware compatibility
        /// </summary>
        /// <param name="model">The model</param>
        /// <param name="protocol">The protocol</param>
        /// <param name="revision">The revision</param>
        /// <param name="AllowOlderFirmware">Whether to allow older firmware</param>
        internal void CheckImageCompatibility(Device.DeviceModel model,ModelInformation.DeviceProtocols protocol, ModelRevision revision, bool AllowOlderFirmware)
        {
            // Images built from raw HEX carry no model information, so every check is skipped and
            // any device is accepted.
            if (SupportedModel == null)
            {
                return;
            }

            // The model must match exactly before any revision rules are applied.
            if (model != SupportedModel.Model)
            {
                throw new BootloaderException(Properties.ExceptionsRes.FirmwareCannotBeAppliedToDeviceType);
            }

            CheckImageCompatibility(revision, AllowOlderFirmware);
        }

        /// <summary>
        /// Checks the formware compatibility
        /// </summary>
        /// <param name="deviceModel">The device model.</param>
        /// <param name="AllowOlderFirmware">Whether to allow older firmware.</param>
        internal void CheckImageCompatibility(ModelInformation deviceModel, bool AllowOlderFirmware)
        {
            // Unpacks the device's model information; the revision passed on is the device's,
            // which is compared against the image's SupportedModel.
            CheckImageCompatibility(deviceModel.Model, deviceModel.Protocol, deviceModel.Revision, AllowOlderFirmware);
        }

        /// <summary>
        /// Calculates the CRC of the bytes that will be in Program Memory on the device
        /// </summary>
        /// <returns>The CRC</returns>
        internal Int32 CalculateDeviceCRC()
        {
            // CCITT CRC from the project's CRCGenerator, computed over the subclass-chosen byte
            // set.
            CRCGenerator c = new CRCGenerator(CRCGenerator.CRCType.CCITT);

            // Reversing the generator output puts its first byte in the high half. If Generate
            // returns the two bytes 0x12, 0x34, BitConverter on a little-endian machine reads
            // 0x1234.
            return BitConverter.ToUInt16(c.Generate(GetCRCCalculationBytes()).Reverse().ToArray(), 0);
        }

        /// <summary>
        /// Gets the CRC stored in the image
        /// </summary>
        /// <returns></returns>
        internal virtual Int32 GetImageCRC()
        {
            // Reads the two bytes at Length-3 and Length-2 as a little-endian UInt16. For a
            // 1000-byte map these are bytes 997 and 998. The method is virtual, so a subclass can
            // read it from elsewhere.
            return BitConverter.ToUInt16(this._MemoryMap.MemoryMap, this._MemoryMap.Length - 3);
        }

        /// <summary>
        /// Sends a firmware image
        /// </summary>
        internal void SendHEX()
        {
            // Starts at address 0. SendMemoryMap clamps the end to the map's HighestAddress, so
            // trailing 0xFF bytes are not sent.
            this.SendMemoryMap(0, this._ProgramMemoryLength, this._PacketLength);
        }
        /// <summary>
        /// Deserializes a firmware image 
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        internal static Bootloader.MemoryMapper LoadModelInformation(Stream s)
        {
            // Goes through the gzip and restricted-type path. The stream is rewound to 0 and
            // closed when reading ends.
            return DeSerializeFirmwareImage(s);
        }

        internal void LoadHEX(Stream stream)
        {
            // Only a FileStream whose name ends in .bfw (any case) is read as a serialized image.
            // Every other stream, including non-file streams holding serialized data, is parsed as
            // HEX text.
            if (stream is FileStream && Path.GetExtension(((FileStream)stream).Name).Equals(".bfw", StringComparison.InvariantCultureIgnoreCase)) //Firmware image, not hex
            {
                _MemoryMap = DeSerializeFirmwareImage(stream);
            }
            else
            {
                // The parser reads every record up front; its StreamReader closes the stream when
                // parsing finishes.
                HexParser hpr = new HexParser(stream);
                // The map is sized to _ProgramMemoryLength no matter how much data the HEX file
                // holds.
                _MemoryMap = new MemoryMapper(hpr, _ProgramMemoryLength);
            }
        }
        /// <summary>
        /// Deserializes a file
        /// </summary>
        /// <param name="strFileName">File name. If the file has a .bfw ending, it is deserialized as a firmware update image. Otherwise, it is a HEX file.</param>
        internal void LoadHEX(string strFileName)
        {
            // Opened read-only. The map is built before this returns, so the file can be closed
            // right after.
            using (var fs = new FileStream(strFileName, FileMode.Open, FileAccess.Read))
            {
                LoadHEX(fs);
            }
        }

        /// <summary>
        /// Returns a list of all the bytes that will actually be burned onto the device
        /// </summary>
        /// <returns></returns>
        internal List<Byte> GetFirmwareByteStream()
        {
            // Collects the non-reserved bytes in address order. With a 6-byte map and one reserved
            // range (0,3), the result is bytes 3, 4 and 5.
            List<Byte> bytes = new List<byte>();
            for (int i = 0; i < _MemoryMap.MemoryMap.Length; i++)
            {
                if (!_reservedLocations.IsReserved(i))
                {
                    bytes.Add(_MemoryMap.MemoryMap[i]);
                }
            }
            return bytes;
        }

        /// <summary>
        /// Serializes a MemoryMapper object at the given path
        /// </summary>
        /// <param name="outFileName"></param>
        private void Serialize(string outFileName)
        {
            // Writes _MemoryMap as a BinaryFormatter payload inside gzip.
            // MemoryMapper.GetObjectData decides which fields are stored, and FileMode.Create
            // truncates an existing file.
            BinaryFormatter bw;
            using (FileStream fs = System.IO.File.Open(outFileName, System.IO.FileMode.Create))
            {
                bw = new BinaryFormatter();
                using (GZipStream gz = new GZipStream(fs, CompressionMode.Compress))
                {
                    bw.Serialize(gz, this._MemoryMap);
                    // Closing the gzip stream writes its final compressed block and also closes
                    // the file stream beneath it.
                    gz.Close();
                }
            }
        }

        /// <summary>
        /// Deserializes a firmware image and returns a MemoryMapper object
        /// </summary>
        /// <param name="s">GZipStreams positioned at the start of a MemoryMapper object's serialized data</param>
        /// <returns></returns>
        private static MemoryMapper DeSerializeFirmwareImage(Stream s)
        {
            // Rewinds to the start whatever the current position is, so the stream must be
            // seekable.
            s.Seek(0, SeekOrigin.Begin);
            // Disposing the gzip stream also closes s, so the caller's stream is unusable
            // afterwards.
            using (GZipStream gz = new GZipStream(s, CompressionMode.Decompress))
            {
                BinaryFormatter bw = new BinaryFormatter();
                // The binder refuses any type outside a short list, so only MemoryMapper data can
                // be rebuilt from the file.
                bw.Binder = new FirmwareImageBinder();
                return (MemoryMapper)bw.Deserialize(gz);
            }
        }

        /// <summary>
        /// Limits firmware image deserialization to the types a firmware image contains
        /// </summary>
        private sealed class FirmwareImageBinder : SerializationBinder
        {
            /// <summary>
            /// Matches on the full type name only and ignores the assembly name. Any other name
            /// throws SerializationException and aborts the whole deserialization. The list covers
            /// MemoryMapper and the value types GetObjectData stores: strings, byte arrays, Int32,
            /// Double and DateTime.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type[] allowed = { typeof(MemoryMapper), typeof(Byte[]), typeof(String), typeof(Int32), typeof(Double), typeof(DateTime) };
                foreach (Type t in allowed)
                {
                    if (t.FullName == typeName)
                    {
                        return t;
                    }
                }
                throw new SerializationException(typeName);
            }
        }
        private MemoryMapper DeSerializeFirmwareImage(FileInfo f)
        {
            MemoryMapper m;
            using (FileStream fs = f.Open(System.IO.FileMode.Open))
            {
                BinaryFormatter bw = new BinaryFormatter();
                m = (MemoryMapper)bw.Deserialize(fs);
            }
            return m;
        }

        /// <summary>
        /// Sends a portion of the memory map to the device. Uses the preset values that 
        /// were read
        /// </summary>
        /// <returns>True if successful, false if not</returns>
        private Boolean SendPacket(Int32 Location, Int32 Length)
        {
            // Packet layout: bytes 0–2 hold the converted word address (the fourth byte from
            // GetBytes is overwritten by the length), byte 3 holds Length, then Length data bytes,
            // then one checksum byte, making Length+5 in all. For Location 96 the address bytes
            // are 0x40, 0, 0.
            Byte[] bytPacket = new Byte[Length + 5];
            Byte[] abytOutput = new Byte[1];

            bytPacket = new Byte[Length + 5];

            //Initialize address
            BitConverter.GetBytes(Bootloader.ByteToWordAddress(Location)).CopyTo(bytPacket, 0);

            //Initialize length to write (must be an even number <= 64, which it should be)
            bytPacket[3] = (Byte)Length;

            //Fill the data into the packet
            for (int i = 0; i < Length; i++)
            {
                // Addresses past the end of the map are padded with 0xFF, so the last packet is
                // always full length. With a 100-byte map, Location 96 and Length 8, bytes 4 to 7
                // of the data become 0xFF.
                if (Location + i + 1 > _MemoryMap.Length) //We're out of bounds
                {
                    bytPacket[i + 4] = 0xFF;
                    continue;
                }
                bytPacket[i + 4] = _MemoryMap.MemoryMap[Location + i];
            }

            //Calculate and assign checksum
            bytPacket[Length + 4] = (Byte)(0x100 - (Byte)bytPacket.Sum(b => b));

            // The checksum byte set just above is computed while its own slot is still zero, so
            // all Length+5 bytes sum to a multiple of 256. The device reply is then checked.
            this.SendStreamCommand(this._CommandSet.SendBootloaderPacket(bytPacket), out abytOutput);
            // An empty response is treated as a timeout. The caller retries the same packet after
            // a false return.
            if (abytOutput.Length > 0)
            {
                // Only the first response byte is examined; any other value counts as a rejected
                // packet.
                if (abytOutput[0] != this.ExpectedBootloaderResponse)
                {
                    DebugOut.WriteLine(Messages.DEBUG_DEVICE_BOOTLOADER, "Sent packet at 0x" + Location.ToString("X2") + ", bootloader responded with 0x" + abytOutput[0].ToString("X2") + ". Invalid response");
                    return false;
                }
            }
            else
            {
                DebugOut.WriteLine(Messages.DEBUG_DEVICE_BOOTLOADER, "Timed out");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the loaded memory map
        /// </summary>
        /// <param name="iStartLocation">First location to send</param>
        /// <param name="iEndLocation">Location to stop at</param>
        /// <param name="iPacketLength">Packet length</param>
        private void SendMemoryMap(Int32 iStartLocation, Int32 iEndLocation, Int32 iPacketLength)
        {
            // Replaced by the out parameter on the first send; after the loop it holds the
            // handshake response.
            Byte[] abytOutput = new Byte[2];

            // Handshake: a probe command is sent on every pass until the first response byte
            // equals ExpectedBootloaderResponse. The send happens before the count check, so once
            // i reaches 26 the method throws after that send.
            for (int i = 0;
                true;
                i++) //Exit this loop by receiving the expected response, or throwing exception.
            {
                //Get the first response, which is the unit's firmware revision
                this.SendStreamCommand(new Command.CommandStruct((COMCommand)0x58, 1, 0, 250, 50), out abytOutput);
                // Progress is set to complete before throwing so any progress display ends in a
                // finished state.
                if (i > 25)
                {
                    DebugOut.WriteLine(Messages.DEBUG_DEVICE_BOOTLOADER, "No Response from Device.");
                    OnProgressChanged(0, 1, 1);
                    throw new BootloaderException(Properties.ExceptionsRes.FailedToCommunicateWithBootloader);
                }
                // An empty response just loops again; a wrong byte is logged and also loops.
                if (abytOutput.Length > 0)
                {
                    if (abytOutput[0] == this.ExpectedBootloaderResponse)
                    {
                        break;
                    }
                    else
                    {
                        //Report the communication breakdown
                        DebugOut.WriteLine(Messages.DEBUG_DEVICE_BOOTLOADER, "Expected: 0x" + this.ExpectedBootloaderResponse.ToString() + " Received: 0x" + abytOutput[0].ToString());
                    }
                }
            }

            // Clamps the end to one past the last non-0xFF byte. With program memory of 1000 and
            // the last data byte at 599, the upload stops before 600.
            if (iEndLocation > _MemoryMap.HighestAddress)
            { iEndLocation = _MemoryMap.HighestAddress; }

            // After the loop, the first byte of the handshake response is logged as the device
            // revision.
            DebugOut.WriteLine(Messages.DEBUG_DEVICE_BOOTLOADER, "Device Firmware Revision: Revision " + abytOutput[0].ToString("X") + ". Entering Loading mode.");

            // Progress is reported on a 0 to iEndLocation scale, using byte positions as the
            // progress value.
            OnProgressChanged(0, iEndLocation, 0);
            OnStatusChanged(Properties.Resources.UploadingFirmware);
            DebugOut.WriteLine(Messages.DEBUG_DEVICE_BOOTLOADER, "Uploading firmware...");

            Int32 i2C;
            // Steps one packet length at a time, and only each packet's first address is tested
            // against reserved ranges. With packet length 48 and reserved range (96,3), the packet
            // at 96 is skipped whole, which also leaves bytes 99–143 unsent.
            for (Int32 i = iStartLocation; i < iEndLocation; i += iPacketLength)
            {
                //Skip reserved locations
                if (this._reservedLocations.IsReserved(i))
                {
                    DebugOut.WriteLine(Messages.DEBUG_DEVICE_BOOTLOADER, string.Format("{0} is reserved.", i));
                    continue;
                }

                // A packet is tried at most five times. The fifth failure reaches the body with
                // i2C = 4 and throws, ending the upload.
                for (i2C = 0; !this.SendPacket(i, iPacketLength); i2C++)
                {
                    if (i2C > 3)
                    {
                        DebugOut.WriteLine(Messages.DEBUG_DEVICE_BOOTLOADER, "Failed to send packet: Make sure your device is plugged in.");
                        OnProgressChanged(0, 1, 1);
                        throw new BootloaderException(Properties.ExceptionsRes.FailedToSendDataToBootloader);
                    }
                }

                // Reports progress every tenth packet position counted from address 0. With packet
                // length 48, reports fire at 0, 480, 960 and so on.
                if (i % (iPacketLength * 10) == 0)
                {
                    OnProgressChanged(0, iEndLocation - 1, i);
                }
            }

            DebugOut.WriteLine(Messages.DEBUG_DEVICE_BOOTLOADER, "Exiting loader and running firmware...");

            // Signals completion and then the reset phase to subscribers.
            OnProgressChanged(0, 1, 1);
            OnStatusChanged("Resetting device.");

            Thread.Sleep(500);

            // Blocks for 500 ms, then sets progress back to 0 of 100 so the next operation starts
            // from an empty bar.
            OnProgressChanged(0, 100, 0);
        }

        /// <summary>
        /// Sends a command to the device, stores reponse
        /// </summary>
        /// <param name="csCommand">Command</param>
        /// <param name="abytOutput">Byte response from device</param>
        protected virtual void SendStreamCommand(Command.CommandStruct csCommand, out Byte[] abytOutput)
        {
            // Virtual, so an override changes the transport for both the handshake and every
            // packet.
            this._Stream.SendCommandCollectResponse(csCommand, out abytOutput);
        }

        /// <summary>
        /// Converts the device word address from the intel hex file
        /// to the actual address which bootloader will write to
        /// </summary>
        /// <param name="iAddress"></param>
        /// <returns></returns>
        internal static Int32 ByteToWordAddress(Int32 iAddress)
        {
            // Multiplies before the integer divide to keep precision; the result is truncated. For
            // example, 300 becomes 200 and 301 becomes 200 (602 / 3). SendPacket uses this for the
            // packet address.
            iAddress = iAddress * 2;
            iAddress /= 3;
            return iAddress;
        }

        /// <summary>
        /// Converts the program memory address to a byte/word address that the bootloader wants
        /// </summary>
        /// <param name="iByteAddr"></param>
        /// <returns></returns>
        internal static Int32 WordAddressToByte(Int32 iByteAddr)
        {
            // Reverse scaling, also truncating: 200 becomes 300 and 201 becomes 301 (603 / 2). A
            // round trip does not always return the start value: 301 becomes 200, which then
            // becomes 300.
            iByteAddr = iByteAddr * 3;
            iByteAddr /= 2;
            return iByteAddr;
        }

        #region Nested classes

        /// <summary>
        /// Command settings used for every exchange on the bootloader, fixed in the constructor.
        /// </summary>
        internal class CommandBootloader : Command2000Series
        {
            internal CommandBootloader()
            {
                this.RequiresValidation = false;
                this.ByteSendPauseDuration = 200;
                this.ByteReceiveTimeout = 1000;
                this.DefaultRetries = 1;
                this.ConfigurationLength = 512;
            }


            /// <summary>
            /// Wraps a finished packet, header and checksum included, using the ByteReceiveTimeout
            /// of 1000 set in the constructor.
            /// </summary>
            internal Command.CommandStruct SendBootloaderPacket(Byte[] b)
            {
                return new Command.CommandStruct(b, 1, 0, this.ByteReceiveTimeout, 1);
            }
        }

        /// <summary>
        /// Reads Intel HEX text line by line into HEXRecord objects, stopping after the first EOF
        /// record.
        /// </summary>
        internal class HexParser
        {
            private List<HEXRecord> _records;
            internal HexParser(Stream f)
            {
                HEXRecord h;
                _records = new List<HEXRecord>();

                // A line with a bad checksum or format throws ArgumentException and abandons the
                // parse. A stream that ends without an EOF record makes ReadLine return null,
                // which fails inside HEXRecord.
                using (StreamReader sw = new StreamReader(f))
                {
                    do
                    {
                        h = new HEXRecord(sw.ReadLine());
                        this.Records.Add(h);
                    }
                    while (h.DataType != enumHEXdType.EOF_RECORD);
                }
            }

            internal List<HEXRecord> Records
            {
                get { return _records; }
                private set { _records = value; }
            }

            internal HEXRecord this[Int32 i]
            {
                get { return this.Records[i]; }
            }

            /// <summary>
            /// Gives the end address of the data record with the highest start seen before the EOF
            /// record or an unknown record type. Lengths are scaled by 3/4 to match the dropped
            /// fourth bytes: a 16-byte record starting at 192 gives 204.
            /// </summary>
            internal Int32 HighestAddress
            {
                get
                {
                    Int32 start = 0;
                    Int32 length = 0;
                    Int32 extended = 0;
                    foreach (var r in this.Records)
                    {
                        switch (r.DataType)
                        {
                            case enumHEXdType.EOF_RECORD:
                                return start + length;
                            case enumHEXdType.DATA_RECORD:
                                if (r.Address + extended > start)
                                {
                                    start = r.Address + extended;
                                    length = r.Length * 3 / 4;
                                }
                                break;
                            case enumHEXdType.EXTENDED_LINEAR_ADDRESS_RECORD:
                                // The two data bytes form the upper 16 bits of the address, which
                                // is then scaled by 3/4. For example, data 0x00, 0x01 gives 65536,
                                // and then 49152.
                                extended = ((r.Data[0] << 24) + (r.Data[1] << 16)) * 3 / 4;
                                break;
                            default:
                                // Any record type other than data, EOF or extended linear address
                                // ends the scan with the current result.
                                return start + length;
                        }
                    }
                    return start + length;
                }
            }

            internal enum enumHEXdType
            {
                DATA_RECORD = 0,
                EOF_RECORD = 1,
                EXTENDED_LINEAR_ADDRESS_RECORD = 4
            }

            internal class HEXRecord
            {
                private Int32 _address;
                private Int32 _length;
                private enumHEXdType _dataType;
                private Byte[] _data;
                private Byte _crc;

                /// <summary>
                /// Expects ':' followed by hex pairs: count, 4-digit address, type, data and
                /// checksum. The checksum and format are checked before any field is parsed.
                /// </summary>
                internal HEXRecord(string hexRecord)
                {
                    if (!CheckSumTest(hexRecord))
                    {
                        throw new ArgumentException(Properties.ExceptionsRes.InvalidChecksum, "hexRecord");
                    }

                    // Byte count of the data field; the record's data starts at character 9.
                    Length = String2HEX(hexRecord.Substring(1, 2));

                    // The raw address is scaled by 3/4 into a memory-map position: 0x0100 (256)
                    // becomes 192.
                    Address = this.String2HEXWord(hexRecord.Substring(3, 4)) * 3 / 4;

                    // The type byte is cast without validation, so unknown types keep their
                    // numeric value and are handled by the callers' switch default paths.
                    DataType = (enumHEXdType)String2HEX(hexRecord.Substring(7, 2));

                    // Zero-length records, such as the EOF record, leave Data null.
                    if (Length != 0)
                    {
                        Data = new byte[this.Length];
                        for (Int32 i = 0; i < Length * 2; i += 2)
                        {
                            Byte b = String2HEX(hexRecord.Substring(i + 9, 2));
                            Data[i / 2] = b;
                        }
                    }
                    // The stored checksum is the last two characters, already verified to match by
                    // CheckSumTest.
                    CRC = String2HEX(hexRecord.Substring(hexRecord.Length - 2, 2));
                }
                public Int32 Address
                {
                    get { return _address; }
                    private set { _address = value; }
                }

                public Int32 Length
                {
                    get { return _length; }
                    private set { _length = value; }
                }

                public enumHEXdType DataType
                {
                    get { return _dataType; }
                    private set { _dataType = value; }
                }

                public Byte[] Data
                {
                    get { return _data; }
                    private set { _data = value; }
                }

                public Byte CRC
                {
                    get { return _crc; }
                    private set { _crc = value; }
                }

                /// <summary>
                /// Sums every hex pair between the colon and the final pair (count, address, type
                /// and data) and returns the two's complement of the low byte. For ":00000001FF"
                /// the sum is 1, giving 0xFF. A low byte of 0 gives 0x100, which casts to 0.
                /// </summary>
                internal static Byte GetChecksum(string hexRecord)
                {
                    Int32 check = 0;
                    for (int i = 1; i < hexRecord.Length - 2; i += 2)
                    {
                        check += String2HEX(hexRecord.Substring(i, 2));
                    }
                    return (Byte)(0x100 - (check & 0xFF));
                }

                private static Byte String2HEX(string strHex)
                {
                    // Non-hex characters make Parse throw FormatException, which aborts the HEX
                    // parse.
                    return Byte.Parse(strHex, System.Globalization.NumberStyles.AllowHexSpecifier);
                }

                private Int32 String2HEXWord(string strHex)
                {
                    return Int32.Parse(strHex, System.Globalization.NumberStyles.AllowHexSpecifier);
                }

                /// <summary>
                /// Requires at least 11 characters (colon, count, address, type and checksum), a
                /// leading colon, and an odd length so the text after the colon is whole pairs.
                /// </summary>
                private Boolean CheckSumTest(string hexRecord)
                {
                    if (hexRecord.Length < 11)
                    {
                        return false; //Has to be at least this long
                    }
                    if (hexRecord[0] != ':')
                    {
                        return false;  //Has to begin with a :
                    }
                    if (hexRecord.Length % 2 == 0)
                    {
                        return false;
                    }
                    Byte Expected = HEXRecord.GetChecksum(hexRecord);
                    Byte Actual = String2HEX(hexRecord.Substring(hexRecord.Length - 2, 2));
                    if (Expected == Actual)
                    {
                        return true;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Uses custom ISerializable storage, so the key names in GetObjectData and the
        /// deserialization constructor must stay in step.
        /// </summary>
        [Serializable()]
        internal class MemoryMapper : ISerializable
        {
            private Byte[] _memMap;
            private Int32 _checksum;
            private ModelInformation _supportedModel;
            private ModelRevision _minimumRevision;
            private DateTime _creationDate;
            private Double _fileVersion;
            private String _targetName;
            private HexParser _hex;

            internal MemoryMapper(HexParser lpr, Int32 progMemLength)
            {
                this.Parser = lpr;
                Int32 extended = 0;
                // Presetting every byte to 0xFF makes unwritten addresses read as erased;
                // HighestAddress relies on this.
                MemoryMap = new Byte[progMemLength];

                for (Int32 i = 0; i < MemoryMap.Length; i++)
                {
                    MemoryMap[i] = 0xFF;
                }

                foreach (var r in lpr.Records)
                {
                    switch (r.DataType)
                    {
                        case HexParser.enumHEXdType.DATA_RECORD:
                            Int32 index = 0;
                            // Every fourth data byte (i % 4 == 3) is dropped and the rest go to
                            // consecutive positions. A record at position 192 with bytes d0..d7
                            // fills positions 192..197 with d0, d1, d2, d4, d5 and d6.
                            for (Int32 i = 0; i < r.Length; i++)
                            {
                                // A record starting at or beyond the map is skipped whole, because
                                // this test does not depend on i.
                                if (r.Address + extended >= progMemLength)
                                {
                                    break;
                                }
                                if (i % 4 != 3)
                                {
                                    // A record that starts inside the map but runs past its end
                                    // throws, rejecting the image.
                                    if (r.Address + index + extended >= MemoryMap.Length)
                                    {
                                        throw new BootloaderException(Properties.ExceptionsRes.IncompatibleFirmwareImage);
                                    }
                                    MemoryMap[r.Address + index++ + extended] = r.Data[i];
                                }
                            }
                            break;
                        case HexParser.enumHEXdType.EXTENDED_LINEAR_ADDRESS_RECORD:
                            extended = ((r.Data[0] << 24) + (r.Data[1] << 16)) * 3 / 4;
                            break;
                    }
                }
                // The checksum covers the raw memory map only.
                this.Checksum = this.GenerateCRC();
            }

            /// <summary>
            /// Rebuilds an image from a serialized file. Versions above 2 are rejected, and the
            /// MinSupported entry is read only for versions above 1.
            /// </summary>
            internal MemoryMapper(SerializationInfo info, StreamingContext context)
            {
                this.TargetName = info.GetString("TargetName");
                MemoryMap = (Byte[])info.GetValue("Mem", typeof(Byte[]));
                Checksum = info.GetInt32("Checksum");
                SupportedModel = ModelInformation.ParseModelInformation((Byte[])info.GetValue("SupportedModel", typeof(Byte[])));
                // The date is stored in UTC and converted to local time on load.
                CreationDate = info.GetDateTime("CreationDate").ToLocalTime(); ;
                FileVersion = (Double)info.GetInt32("FileVersion");
                if (FileVersion > 2.0)
                {
                    throw new FileLoadException(Properties.ExceptionsRes.UnrecognizedFileVersion);
                }
                if (FileVersion > 1.0)
                {
                    MinSupported = ModelRevision.Parse((Byte[])info.GetValue("MinSupported", typeof(Byte[])));
                }
                // The CRC is recomputed over the loaded memory bytes only. Altered memory bytes
                // throw FileLoadException, but the other fields are not covered by it.
                if (this.Checksum != this.GenerateCRC())
                {
                    throw new FileLoadException(Properties.ExceptionsRes.FileCorrupt);
                }
            }

            internal Byte[] MemoryMap
            {
                get { return _memMap; }
                private set { _memMap = value; }
            }

            internal Int32 Length
            {
                get { return this.MemoryMap.Length; }
            }

            internal Int32 Checksum
            {
                get { return _checksum; }
                private set { _checksum = value; }
            }

            internal ModelInformation SupportedModel
            {
                get { return _supportedModel; }
                private set { _supportedModel = value; }
            }

            internal ModelRevision MinSupported
            {
                get { return _minimumRevision; }
                private set { _minimumRevision = value; }
            }

            internal DateTime CreationDate
            {
                get { return _creationDate; }
                private set { _creationDate = value; }
            }

            internal Double FileVersion
            {
                get { return _fileVersion; }
                private set { _fileVersion = value; }
            }

            internal String TargetName
            {
                get { return _targetName; }
                private set { _targetName = value; }
            }

            /// <summary>
            /// Scans down from the end for the last byte that is not 0xFF and returns the position
            /// after it. A last data byte at 599 gives 600, and a map of all 0xFF gives 0.
            /// </summary>
            internal Int32 HighestAddress
            {
                get
                {
                    for (int i = this.Length - 1; i > 0; i--)
                    {
                        if (this.MemoryMap[i] != 0xFF)
                        {
                            return i + 1;
                        }
                    }
                    return 0;
                }
            }

            internal HexParser Parser
            {
                get { return _hex; }
                private set { _hex = value; }
            }

            /// <summary>
            /// Stamps the image's metadata and fills reserved bytes: positions divisible by 3 get
            /// 0x70 and the rest get 0xFF. Reserved range (6,3) sets position 6 to 0x70 and
            /// positions 7 and 8 to 0xFF.
            /// </summary>
            internal void FinalizeMemoryMap(ModelInformation supportedModel, string name, ReservedLocations reserved, ModelRevision minSupported)
            {
                this.SupportedModel = supportedModel;
                this.CreationDate = DateTime.UtcNow;
                // Version 2.0 is the highest the deserialization constructor accepts, and it makes
                // that constructor read MinSupported.
                this.FileVersion = 2.0;
                this.TargetName = name;
                this.MinSupported = minSupported;
                for (int i = 0; i < this.MemoryMap.Length; i++)
                {
                    if (reserved.IsReserved(i))
                    {
                        if (i % 3 == 0)
                        {
                            this.MemoryMap[i] = 0x70;
                        }
                        else
                        {
                            this.MemoryMap[i] = 0xFF;
                        }
                    }
                }
                // Recomputed after the reserved fill so the checksum written to the file matches
                // the bytes written.
                this.Checksum = GenerateCRC();
            }

            internal void FinalizeMemoryMap(Device d, ReservedLocations reserved, ModelRevision minSupported)
            {
                FinalizeMemoryMap(d.ModelInformation, d.Name, reserved, minSupported);
            }

            /// <summary>
            /// Read as a signed 16-bit value, so CRCs above 0x7FFF come back negative. Both the
            /// stored and the checked value come from this method, so they compare consistently.
            /// </summary>
            private Int32 GenerateCRC()
            {
                CRCGenerator c = new CRCGenerator(CRCGenerator.CRCType.CCITT);
                return BitConverter.ToInt16(c.Generate(MemoryMap), 0);
            }

            /// <summary>
            /// The keys written here are the ones the deserialization constructor reads; the date
            /// is written in UTC.
            /// </summary>
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue("TargetName", this.TargetName);
                info.AddValue("Mem", this.MemoryMap);
                info.AddValue("SupportedModel", this.SupportedModel.Bytes);
                info.AddValue("Checksum", this.Checksum);
                info.AddValue("CreationDate", this.CreationDate.ToUniversalTime());
                info.AddValue("FileVersion", this.FileVersion);
                info.AddValue("MinSupported", this.MinSupported.Bytes);
            }
        }

        internal class ReservedLocations : List<ReservedLocation>
        {
            internal ReservedLocations(IEnumerable<ReservedLocation> locations)
                : base(locations)
            {
            }

            /// <summary>
            /// Linear scan over every range; true if any range contains i.
            /// </summary>
            internal Boolean IsReserved(Int32 i)
            {
                return this.Exists(r => r.Intersects(i));
            }

        }

        internal class ReservedLocation
        {
            private Int32 _startAddress;
            private Int32 _length;
            internal ReservedLocation(Int32 start, Int32 length)
            {
                StartAddress = start;
                Length = length;
            }
            internal Int32 StartAddress
            {
                get { return _startAddress; }
                private set { _startAddress = value; }
            }
            internal Int32 Length
            {
                get { return _length; }
                private set { _length = value; }
            }
            internal Int32 EndAddress
            {
                get
                {
                    return this.StartAddress + this.Length;
                }
            }
            /// <summary>
            /// Ranges are half-open: (96,3) covers 96, 97 and 98, and a zero length covers nothing.
            /// </summary>
            internal Boolean Intersects(Int32 loc)
            {
                if (loc >= this.StartAddress && loc < this.EndAddress)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion
    }
}
