using InTheHand.Bluetooth;

using VelleNix.Communications.Bluetooth;
using VelleNix.Communications.Bluetooth.Smp;
using VelleNix.Properties;

using System;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace VelleNix
{
    /// <summary>
    /// Bootloader for nRF devices updated over Bluetooth LE
    /// </summary>
    /// <seealso cref="VelleNix.BootloaderBase" />
    internal class BootloaderNrfBle : BootloaderBase
    {
        private readonly NrfBluetoothStream _stream;

        /// <summary>
        /// Initializes a new instance of the <see cref="BootloaderBase"/> class.
        /// </summary>
        /// <param name="stream"></param>
        internal BootloaderNrfBle(NrfBluetoothStream stream) : base(stream)
        {
            _stream = stream;
        }

        private static readonly string responsePrefix = CommunicationConstants.DeviceToHostResponseBit;

        /// <summary>
        /// This is the only non-blank bootloader name accepted.
        /// </summary>
        private static readonly string fallbackName = "BmMax Blue";

        private static readonly int MaxPacketSize = 247;

        private static readonly TimeSpan SendFirmwareToDeviceTimeout = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Sends the firmware to the device specified
        /// </summary>
        internal override void SendFirmwareToDevice()
        {
            try
            {
                // The task runs on its own long-running thread and the caller blocks until it
                // ends. GetResult rethrows the task's exception itself, not an AggregateException.
                Task.Factory.StartNew(() =>
                {
                    DebugOut.Write(DebugOut.Category.Info, "Getting SMP Parameters");
                    McuMgrParametersResponse responseParams = _stream.SendBootloaderCommandCollectResponse<McuMgrParametersResponse>(new ReadMcuMgrParametersMessage());

                    int? mtu = _stream.Mtu;
                    // Uses the smaller of the link MTU and the device's SMP buffer size, but only
                    // when the parameters reply has no error and the MTU is known; otherwise it
                    // falls back to 247.
                    int payloadSize = HandleError(responseParams, false) && mtu is int value
                        ? (int)Math.Min(value, responseParams.Buf_size)
                        : MaxPacketSize;

                    // For example, an MTU of 247 with a buffer of 512 gives 244 bytes per message.
                    payloadSize -= 3; // manual offset to make sure the buffer doesn't go too close

                    string bootloaderName = string.Empty;

                    // Resends the name request, with no retry limit, until a non-blank name
                    // arrives. Any other name than the fallback name, compared ignoring case,
                    // aborts the update.
                    do
                    {
                        DebugOut.Write(DebugOut.Category.Info, "Getting Bootloader Name");
                        BootloaderNameResponse nameResponse = _stream.SendBootloaderCommandCollectResponse<BootloaderNameResponse>(new ReadBootloaderNameMessage());
                        bootloaderName = nameResponse.Bootloader;
                        if (!HandleError(nameResponse, false))
                            continue;

                        if (!string.IsNullOrWhiteSpace(bootloaderName) && !string.Equals(bootloaderName, fallbackName, StringComparison.OrdinalIgnoreCase))
                            throw new BootloaderException(ExceptionsRes.IncompatibleFirmwareImage);
                    }
                    while (string.IsNullOrWhiteSpace(bootloaderName));

                    DebugOut.Write(DebugOut.Category.Info, "Erasing Secondary Image");
                    // Clears the spare slot before any chunk is sent. A failed erase throws and
                    // stops the update.
                    _ = HandleError(_stream.SendBootloaderCommandCollectResponse<EmptyImageManagementResponse>(new EraseImageMessage(null)));

                    // retrieve the base64 firmware info that is in the assembly
                    byte[] memoryMap = FirmwareInfo.MemoryMap;

                    // calculate the hash of the firmware image
                    byte[] firmwareHash = SHA256.Create().ComputeHash(memoryMap);

                    int offset = 0;

                    OnStatusChanged(Resources.UploadingFirmware);
                    DateTime lastMessageTime = DateTime.UtcNow;

                    // The offset only moves to the value the device reports. So the loop ends when
                    // the device has acknowledged every byte.
                    while (offset != memoryMap.Length)
                    {
                        // When more than a second has passed since the last message, wait 3 seconds
                        if (DateTime.UtcNow - lastMessageTime > SendFirmwareToDeviceTimeout)
                        {
                            DebugOut.Write(DebugOut.Category.Info, "Waiting Before Uploading Next Message");
                            Thread.Sleep(3000);
                        }

                        OnProgressChanged(0, memoryMap.Length, offset);

                        UploadImageMessage message = CreateImageMessage(memoryMap, offset, payloadSize);

                        // The stamp is taken before the send. A reply slower than one second
                        // therefore causes a 3 s pause before the next chunk.
                        lastMessageTime = DateTime.UtcNow;
                        DebugOut.Write(DebugOut.Category.Info, $"Ending Time {offset}");

                        // An error, a missing offset or a Match of false leaves the offset
                        // unchanged, so the same chunk is sent again.
                        ImageUploadResponse responseUpload = _stream.SendBootloaderCommandCollectResponse<ImageUploadResponse>(message);

                        // retry with the offset
                        if (HandleError(responseUpload, false) && responseUpload.Off is uint response && responseUpload.Match != false)
                            offset = (int)response;
                        else
                            DebugOut.Write(DebugOut.Category.Info, "Retrying upload");
                    }
                    DebugOut.Write(DebugOut.Category.Info, "Firmware sent");

                    // send a request to get the updated image manager
                    SoftwareImageListResponse imageManagerResponse = _stream.SendBootloaderCommandCollectResponse<SoftwareImageListResponse>(new ReadImageStatesMessage());
                    _ = HandleError(imageManagerResponse, true);

                    // The hash is read from index 1, so at least two slots must be listed.
                    if (imageManagerResponse.Images is null || imageManagerResponse.Images.Length < 2)
                        throw new BootloaderException(ExceptionsRes.FailedToCommunicateWithBootloader);

                    // get the hashed value of the secondary image
                    byte[] secondaryImage = imageManagerResponse.Images[1].Hash;

                    // set the secondary image as the temporary image
                    DebugOut.Write(DebugOut.Category.Info, "Setting As Temporary");
                    _ = HandleError(_stream.SendBootloaderCommandCollectResponse<SoftwareImageListResponse>(new WriteImageStateMessage(secondaryImage, true)), true);

                    // sends a reset message - this could hang even though it is successful, we simply ignore the response on both the device and the application
                    try
                    {
                        DebugOut.Write(DebugOut.Category.Info, "Sending System Reset");
                        _ = HandleError(_stream.SendBootloaderCommandCollectResponse<EmptyOSManagementResponse>(new SystemResetMessage(false)), true);
                    }
                    catch { }

                    DebugOut.Write(DebugOut.Category.Info, "Firmware sent");
                }, TaskCreationOptions.LongRunning).GetAwaiter().GetResult();
            }
            finally
            {
                // Runs even when the upload throws, so the status text and progress bar are always
                // cleared.
                OnStatusChanged(string.Empty);
                OnProgressChanged(0, 100, 0);
            }
        }

        /// <summary>
        /// Generates the upload message for the specified page
        /// </summary>
        /// <param name="firmware"></param>
        /// <param name="offset"></param>
        /// <param name="payloadSize"></param>
        /// <returns></returns>
        private static UploadImageMessage CreateImageMessage(byte[] firmware, int offset, int payloadSize)
        {
            // calculate the hash of the firmware image
            byte[] hash = SHA256.Create().ComputeHash(firmware);

            int remainingFirmware = firmware.Length - offset;
            ImageUpload imageUpload = new ImageUpload
            {
                Data = Array.Empty<byte>(),
                Off = (uint)offset
            };

            // Only the first chunk carries the slot, total length and hash. Later chunks send just
            // Off and Data.
            if (offset == 0)
            {
                imageUpload.Image = 0;
                imageUpload.Len = (uint)firmware.Length;
                imageUpload.Sha = hash;
                imageUpload.Upgrade = false;
            }

            // This message is built with empty Data only to measure the header and fixed payload
            // overhead.
            UploadImageMessage imageUploadMessage = new UploadImageMessage(imageUpload, null);

            // create the first message to get the size of bytes needed to specify the data payload negotiation
            int firstMessageLength = imageUploadMessage.Header.ToBytes().Length + imageUploadMessage.Payload.Length;
            int maxPayloadSpace = payloadSize - firstMessageLength;

            // If we have available space for a firmware byte but not CBOR defaults to 255
            // Give enough space for the message to describe the data negotiation
            int bytesForDataNegotiation = maxPayloadSpace < 24 ? 0 : maxPayloadSpace < 0xFF ? 1 : maxPayloadSpace < 0xFFFF ? 2 : 4;
            maxPayloadSpace -= bytesForDataNegotiation;

            // If negotiation can't find enough space: continue when CBOR defaults
            if (maxPayloadSpace <= 0 || maxPayloadSpace > remainingFirmware)
                maxPayloadSpace = remainingFirmware;

            imageUpload.Data = firmware.Skip(offset).Take(maxPayloadSpace).ToArray();

            // recreate the message - use this because it calculates the size of the payload necessary for the message
            return new UploadImageMessage(imageUpload, imageUploadMessage.Header.SequenceNumber);
        }

        /// <summary>
        /// Returns true only when there is no Err and Rc is 0. Err group and rc take precedence
        /// over Rc and Rsn in the logged text.
        /// </summary>
        private static bool HandleError<T>(SmpResponse<T> response, bool throwException = false) where T : Enum
        {
            string responseError = response.Err != null
                ? $"{responsePrefix}|{response.Err.Group}|{response.Err.Rc}"
                : response.Rc != 0 ? $"{responsePrefix}|{response.Rc}|{response.Rsn}" : string.Empty;

            if (!string.IsNullOrWhiteSpace(responseError))
            {
                DebugOut.Write(DebugOut.Category.Info, responseError);

                if (throwException)
                    throw new BootloaderException($"{ExceptionsRes.FailedToCommunicateWithBootloader} - {responseError}");
            }

            return string.IsNullOrWhiteSpace(responseError);
        }

        public override string ToString()
        {
            return "BootloaderBlePendant";
        }
    }
}
