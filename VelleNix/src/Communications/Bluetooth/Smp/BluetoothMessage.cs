using PeterO.Cbor;
using System;
using System.Linq;

namespace VelleNix.Communications.Bluetooth.Smp
{
    #region OS Management Group

    #region Message

    #region ReadBootloaderInformationMessage

    /// <summary>
    /// Base for bootloader info reads. The derived type fixes the response type T that the reply is
    /// parsed into.
    /// </summary>
    internal abstract class ReadBootloaderInformationMessage<T>
        : SmpMessage<T> where T : SmpResponse
    {
        #region Constructors

        /// <summary>
        /// A null, empty or whitespace query leaves the "query" key out, so the body is an empty
        /// CBOR map.
        /// </summary>
        protected ReadBootloaderInformationMessage(string query)
        {
            var rootMap = CBORObject.NewMap();
            if (!string.IsNullOrWhiteSpace(query))
                rootMap = rootMap.Add("query", query);

            // Payload is encoded before the header is built because the header carries its byte
            // length. The length field is 16 bits, so a payload of 65536 bytes or more would be
            // truncated by the cast.
            Payload = rootMap.EncodeToBytes();

            Header = new SmpHeader(
                OpCode.Read,
                SmpVersion.Version2,
                (ushort)Payload.Length,
                McuMgrGroup.OS,
                (byte)OSManagementCommandId.BootloaderInfo);
        }

        #endregion // Constructors
    }

    #endregion // ReadBootloaderInformationMessage
    #region BootloaderMessage

    /// <summary>
    /// Asks for the bootloader's name: a bootloader info read with no query.
    /// </summary>
    internal sealed class ReadBootloaderNameMessage
        : ReadBootloaderInformationMessage<BootloaderNameResponse>
    {
        internal ReadBootloaderNameMessage()
            : base(null)
        {
        }
    }

    /// <summary>
    /// Reply that carries the bootloader name as a plain string.
    /// </summary>
    internal sealed class BootloaderNameResponse
        : OSManagementSmpResponse
    {
        #region Fields

        private string bootloader;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// The bootloader.
        /// </summary>
        public string Bootloader
        {
            get { return bootloader; }
            set { bootloader = value; }
        }

        #endregion // Properties
    }

    #endregion // BootloaderMessage
    #region BootloaderInfoMessage

    /// <summary>
    /// The information about the bootloader.
    /// </summary>
    internal sealed class BootloaderModeResponse
        : OSManagementSmpResponse
    {
        #region Fields

        private BootloaderMode mode;
        /// <summary>
        /// Nullable, so a reply that lacks this flag stays null and is not read as false.
        /// </summary>
        private bool? noDowngrade;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// The bootloader mode (BOOT_LOADER_MODE_* bitfield).
        /// </summary>
        public BootloaderMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        /// <summary>
        /// The no downgrade state (Whether no downgrading is applied by bootloader).
        /// </summary>
        public bool? No_downgrade
        {
            get { return noDowngrade; }
            set { noDowngrade = value; }
        }

        #endregion // Properties
    }

    #endregion // BootloaderInfoMessage

    #endregion // Message

    #endregion // OS Management Group

    #region Image Management Group

    #region Message

    #region WriteImageStateMessage

    /// <summary>
    /// Writes an image state. The reply type is the full image list, the same as for a state read.
    /// </summary>
    internal class WriteImageStateMessage
        : SmpMessage<SoftwareImageListResponse>
    {
        #region Constructors

        internal WriteImageStateMessage(byte[] hash, bool confirm)
        {
            var rootMap = CBORObject.NewMap();

            // A null or empty hash leaves the key out, so only "confirm" is sent.
            if (hash != null && hash.Length > 0)
                rootMap.Add("hash", hash);

            // Always written, so false is sent explicitly rather than left out.
            rootMap.Add("confirm", confirm);

            Payload = rootMap.EncodeToBytes();

            Header = new SmpHeader(
                OpCode.Write,
                SmpVersion.Version2,
                (ushort)Payload.Length,
                McuMgrGroup.Image,
                (byte)ImageManagementCommandId.State);
        }

        #endregion // Constructors
    }

    #endregion // WriteImageStateMessage

    #region ReadImageStatesMessage

    internal class ReadImageStatesMessage :
        SmpMessage<SoftwareImageListResponse>
    {
        #region Constructors

        /// <summary>
        /// No arguments are needed, but the body is still an empty CBOR map (one byte) rather than
        /// zero bytes, so the header length is 1.
        /// </summary>
        internal ReadImageStatesMessage()
        {
            Payload = CBORObject.NewMap().EncodeToBytes();

            Header = new SmpHeader(
                OpCode.Read,
                SmpVersion.Version2,
                (ushort)Payload.Length,
                McuMgrGroup.Image,
                (byte)ImageManagementCommandId.State);
        }

        #endregion // Constructors
    }

    #endregion // ReadImageStatesMessage

    #region EraseImageMessage

    internal class EraseImageMessage
        : SmpMessage<EmptyImageManagementResponse>
    {
        #region Constructors

        internal EraseImageMessage(uint? slot = null)
        {
            var rootMap = CBORObject.NewMap();
            // When slot is null the key is left out and the body is an empty map.
            if (slot != null)
                rootMap.Add("slot", slot);

            Payload = rootMap.EncodeToBytes();

            Header = new SmpHeader(
                OpCode.Write,
                SmpVersion.Version2,
                (ushort)Payload.Length,
                McuMgrGroup.Image,
                (byte)ImageManagementCommandId.Erase);
        }

        #endregion // Constructors
    }

    #endregion // EraseImageMessage

    #region UploadImageMessage

    internal class UploadImageMessage
        : SmpMessage<ImageUploadResponse>
    {
        #region Constructors

        /// <summary>
        /// upload must not be null. "data" and "off" are always sent, and the other fields only
        /// when non-null. When seq is given it is used as-is and the shared header counter is not
        /// advanced.
        /// </summary>
        internal UploadImageMessage(ImageUpload upload, byte? seq =null)
        {
            var rootMap = CBORObject.NewMap();

            rootMap.Add("data", upload.Data);
            rootMap.Add("off", upload.Off);

            if (upload.Image != null)
                rootMap.Add("image", upload.Image);

            if (upload.Len != null)
                rootMap.Add("len", upload.Len);

            if (upload.Sha != null)
                rootMap.Add("sha", upload.Sha);

            if (upload.Upgrade != null)
                rootMap.Add("upgrade", upload.Upgrade);

            Payload = rootMap.EncodeToBytes();

            Header = new SmpHeader(
                OpCode.Write,
                SmpVersion.Version2,
                (ushort)Payload.Length,
                McuMgrGroup.Image,
                (byte)ImageManagementCommandId.Upload,
                sequenceNumber: seq);
        }

        #endregion // Constructors
    }

    #endregion // UploadImageMessage

    #region ImageUpload

    /// <summary>
    /// The information about the image.
    /// </summary>
    internal sealed class ImageUpload
    {
        #region Fields

        private uint? image;
        private uint? len;
        /// <summary>
        /// Not nullable, so an offset is always sent, with 0 meaning the first chunk.
        /// </summary>
        private uint off;
        private byte[] sha;
        private byte[] data;
        private bool? upgrade;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// The image number (optional; only used for multi-image images).
        /// </summary>
        public uint? Image
        {
            get { return image; }
            set { image = value; }
        }

        /// <summary>
        /// The total length of the image update (includes all bytes, over all requests). This field is only required if len is greater than 0 and off is 0, indicating the start of an image upload.
        /// </summary>
        public uint? Len
        {
            get { return len; }
            set { len = value; }
        }

        /// <summary>
        /// The offset (in bytes) of the section of image namespace to copy.
        /// </summary>
        public uint Off
        {
            get { return off; }
            set { off = value; }
        }

        /// <summary>
        /// The SHA256 hash of the image. This field is required when off is 0.
        /// </summary>
        public byte[] Sha
        {
            get { return sha; }
            set { sha = value; }
        }

        /// <summary>
        /// The raw image bytes (or subsequent chunks of the bytes) to write to the image namespace.
        /// </summary>
        public byte[] Data
        {
            get { return data; }
            set { data = value; }
        }

        /// <summary>
        /// Whether to pend an update on the next device reset, even if the image has been fully uploaded.
        /// </summary>
        public bool? Upgrade
        {
            get { return upgrade; }
            set { upgrade = value; }
        }

        #endregion // Properties
    }

    #endregion // ImageUpload

    #region ImageUploadResponse

    internal sealed class ImageUploadResponse
        : ImageManagementSmpResponse
    {
        #region Fields

        /// <summary>
        /// Both nullable, so a field that the reply lacks stays null.
        /// </summary>
        private uint? off;
        private bool? match;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// The byte offset to continue the image upload from.
        /// </summary>
        public uint? Off
        {
            get { return off; }
            set { off = value; }
        }

        /// <summary>
        /// Whether the uploaded image hash matches the expected image hash.
        /// </summary>
        public bool? Match
        {
            get { return match; }
            set { match = value; }
        }

        #endregion // Properties
    }

    #endregion // ImageUploadResponse

    #region SoftwareImage

    /// <summary>
    /// The information about the image.
    /// </summary>
    internal sealed class SoftwareImage
    {
        #region Fields

        private string version;
        private uint? image;
        /// <summary>
        /// Not nullable, so a missing slot reads as 0.
        /// </summary>
        private uint slot;
        private byte[] hash;
        private bool? bootable;
        private bool? pending;
        private bool? confirmed;
        private bool? active;
        private bool? permanent;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// The image number (optional; only used for multi-image images).
        /// </summary>
        public uint? Image
        {
            get { return image; }
            set { image = value; }
        }

        /// <summary>
        /// The slot number.
        /// </summary>
        public uint Slot
        {
            get { return slot; }
            set { slot = value; }
        }

        /// <summary>
        /// The software version of the image in the form of 'X.Y.Z.W', where X is a 1-5 digit major version number, Y is a single digit minor version and Z is an 1-5 digit revision number.
        /// </summary>
        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// The SHA256 hash of the image.
        /// </summary>
        public byte[] Hash
        {
            get { return hash; }
            set { hash = value; }
        }

        /// <summary>
        /// Whether the image is bootable.
        /// </summary>
        public bool? Bootable
        {
            get { return bootable; }
            set { bootable = value; }
        }

        /// <summary>
        /// Whether the image is set to be swapped.
        /// </summary>
        public bool? Pending
        {
            get { return pending; }
            set { pending = value; }
        }

        /// <summary>
        /// Whether the image is confirmed.
        /// </summary>
        public bool? Confirmed
        {
            get { return confirmed; }
            set { confirmed = value; }
        }

        /// <summary>
        /// Whether the image running.
        /// </summary>
        public bool? Active
        {
            get { return active; }
            set { active = value; }
        }

        /// <summary>
        /// Whether the image will be run after the next reboot.
        /// </summary>
        public bool? Permanent
        {
            get { return permanent; }
            set { permanent = value; }
        }

        #endregion // Properties
    }

    #endregion // SoftwareImage

    #region SoftwareImageListResponse

    /// <summary>
    /// The response from reading the image states.
    /// </summary>
    internal sealed class SoftwareImageListResponse
        : ImageManagementSmpResponse
    {
        #region Fields

        /// <summary>
        /// Both stay null when the reply does not set them.
        /// </summary>
        private SoftwareImage[] images;
        private int? splitStatus;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// The list of <see cref="SoftwareImage"/>.
        /// </summary>
        public SoftwareImage[] Images
        {
            get { return images; }
            set { images = value; }
        }

        /// <summary>
        /// The split application status (specified as unsigned, where: 0-no, 1-pending, and 2-unknown).
        /// </summary>
        public int? SplitStatus
        {
            get { return splitStatus; }
            set { splitStatus = value; }
        }

        #endregion // Properties
    }

    #endregion // SoftwareImageListResponse

    #endregion // Message

    #endregion // Image Management Group

    #region System Reset Group

    #region Message

    #region SystemResetMessage

    internal class SystemResetMessage
        : SmpMessage<EmptyOSManagementResponse>
    {
        #region Constructors

        internal SystemResetMessage(bool force=false)
        {
            var rootMap = CBORObject.NewMap();

            // Force is encoded as the integer 1, not as a CBOR boolean. When force is false the
            // key is absent and the map is empty.
            if (force)
                rootMap = rootMap.Add("force", 1);

            Payload = rootMap.EncodeToBytes();

            Header = new SmpHeader(
                OpCode.Write,
                SmpVersion.Version2,
                (ushort)Payload.Length,
                McuMgrGroup.OS,
                (byte)OSManagementCommandId.SystemReset);
        }

        #endregion // Constructors
    }

    #endregion // SystemResetMessage

    #endregion // Message

    #endregion // System Reset Group
}
