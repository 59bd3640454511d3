using VelleNix.Communications;
using VelleNix.Properties;
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace VelleNix
{
    /// <summary>
    /// Abstract base class for the bootloader
    /// </summary>
    internal abstract partial class BootloaderBase
    {
        #region Private Variables

        protected readonly CommStream _Stream;

        #endregion

        #region Internal Variables

        /// <summary>
        /// Stays null until LoadFirmware runs, and SupportedModel and MinSupported read through it,
        /// so a firmware image must be loaded before they or CheckImageCompatibility are used.
        /// </summary>
        internal FirmwareFileInfo FirmwareInfo;

        #endregion

        #region Constructors

        /// <summary>
        /// A constructor for any inheriting class
        /// </summary>
        /// <param name="stream">The device's communication stream</param>
        protected BootloaderBase(CommStream stream)
        {
            _Stream = stream;
        }

        #endregion

        //call this to send the firmware to the device.
        internal abstract void SendFirmwareToDevice();

        internal event BootloaderStatusChangedEventHandler StatusChanged;
        internal event BootloaderProgressChangedEventHandler ProgressChanged;

        /// <summary>
        /// Retrieves the Information object indicating what type of device has firmware stored
        /// </summary>
        internal ModelInformation SupportedModel
        {
            get { return FirmwareInfo.SupportedModel; }
        }

        /// <summary>
        /// Retrieves the version number of the minimum firmware that must be installed on the device in order to apply this upgrade.
        /// </summary>
        internal ModelRevision MinSupported
        {
            get { return FirmwareInfo.MinSupported; }
        }

        /// <summary>
        /// Event indicating a change in bootloader state
        /// </summary>
        /// <param name="message">A string indicating the nature of the change</param>
        protected virtual void OnStatusChanged(string message)
        {
            // The handler is copied first so a subscriber that detaches between the null check and
            // the call cannot leave a null delegate to invoke.
            var handler = StatusChanged;
            if (handler != null)
                handler(message);
        }

        /// <summary>
        /// Event indicating progress in communicating with the bootloader.
        /// </summary>
        /// <param name="totalNumberOfPages">The number of recordable memory pages present in the firmware</param>
        /// <param name="totalNumberOfMessages">The number of messages required to accomplish a given task</param>
        /// <param name="sentItems">The number of messages that have been sent.</param>
        protected virtual void OnProgressChanged(int totalNumberOfPages, int totalNumberOfMessages, int sentItems)
        {
            // Copied to a local for the same reason as in OnStatusChanged.
            var handler = ProgressChanged;
            if (handler != null)
                handler(totalNumberOfPages, totalNumberOfMessages, sentItems);
        }

        /// <summary>
        /// Checks if the current firmware file is compatible with the device.
        /// </summary>
        /// <param name="deviceInfo">The device information retrieved from the device</param>
        /// <exception cref="BootloaderException">
        /// <para>The firmware is not supported by the device</para>
        /// <para>or</para>
        /// <para>The device is not a supported version of the hardware</para>
        /// <para>or</para>
        /// <para>The existing device is firmware is newer than the firmware being applied</para>
        /// <para>or</para>
        /// <para>The device is older than the minimum version supported by this firmware</para>
        /// </exception>
        internal void CheckImageCompatibility(ModelInformation deviceInfo)
        {
            CheckImageCompatibility(deviceInfo, false);
        }

        /// <summary>
        /// A device revision passes when its major part equals the firmware's, its minor part is at
        /// least MinSupported's minor, and it is not newer than the firmware. For firmware 3.2b,
        /// devices 3.2a and 3.2b pass, while 3.2c, 3.3 and 4.2 fail.
        /// </summary>
        internal void CheckImageCompatibility(ModelRevision revision, bool allowAllFirmwareRevsionLevels)
        {
            // A major mismatch is rejected even when allowAllFirmwareRevsionLevels is set.
            if (revision.Major != SupportedModel.Revision.Major)
                throw new BootloaderException(ExceptionsRes.IncompatibleFirmwareRevision);


            // Only the minor part of MinSupported is compared. MinSupported is null for images
            // with file version 1.0 or lower, which skips this check.
            if (MinSupported != null && revision.Minor < MinSupported.Minor)
                throw new BootloaderException(string.Format(ExceptionsRes.FirmwareRevisionRequiredToApplyUpgradeFormat, MinSupported));

            // The flag only lifts the downgrade checks below, so an older firmware can replace a
            // newer one.
            if (!allowAllFirmwareRevsionLevels)
            {
                if (revision.Minor > SupportedModel.Revision.Minor)
                    throw new BootloaderException(ExceptionsRes.ExistingFirmwareIsNewer);

                // At an equal minor part the letter decides, and an equal revision passes, so the
                // same firmware can be applied again.
                if (revision.Minor == SupportedModel.Revision.Minor && revision.Letter > SupportedModel.Revision.Letter)
                    throw new BootloaderException(ExceptionsRes.ExistingFirmwareIsNewer);
            }
        }

        internal void CheckImageCompatibility(Device.DeviceModel model, ModelInformation.DeviceProtocols protocol, ModelRevision revision, bool allowAllFirmwareRevsionLevels)
        {
            // An image built from raw bytes has no supported model until FinalizeMemoryMap runs,
            // so every device passes the check.
            if (SupportedModel == null)
                return;

            // The model must match before the revisions are compared at all.
            if (model != SupportedModel.Model)
                throw new BootloaderException(ExceptionsRes.FirmwareCannotBeAppliedToDeviceType);

            CheckImageCompatibility(revision, allowAllFirmwareRevsionLevels);
        }

        internal void CheckImageCompatibility(ModelInformation deviceInfo, bool allowAllFirmwareRevsionLevels)
        {
            CheckImageCompatibility(deviceInfo.Model, deviceInfo.Protocol, deviceInfo.Revision, allowAllFirmwareRevsionLevels);
        }

        /// <summary>
        /// Produce, from the current file and information about the HID device
        /// a bootcontroller feedable file that may be used to replace the HypnosReader.exe
        /// file in an installation. The resulting file may be serialized as a SCFW file
        /// </summary>
        /// <param name="device">The device that will be targeted by the firmware upgrade</param>
        /// <param name="bootImageLocation">Absolute path to the target file, including filename. 
        /// May be "\\Path\To\UpgradeFile.bootimg"</param>
        /// <param name="firmwareLocation">Absolute path to the original SCFW file. May be "\\Path\To\ReplacmentFile.scfw"</param>
        /// <param name="deviceRevision">The desired revision of the device's firmware.
        /// May be set to null on devices that do no use the revision system effectively.
        /// <para>Example: "3.1.1a"</para>
        /// </param>
        internal void SerializeBootImage(Device device, string firmwareLocation, string bootImageLocation, ModelRevision deviceRevision)
        {
            SerializeBootImage(device.ModelInformation, device.Name, firmwareLocation, bootImageLocation, deviceRevision);
        }

        internal void SerializeBootImage(ModelInformation deviceInfo, string friendlyDeviceName, string firmwareLocation, string bootImageLocation, ModelRevision deviceRevision)
        {
            // The order matters: LoadFirmware replaces FirmwareInfo, so stamping the target
            // details first would lose them, and serializing first would write the previous image.
            LoadFirmware(firmwareLocation);
            UpdateFirmwareInfo(deviceInfo, friendlyDeviceName, deviceRevision);
            Serialize(bootImageLocation);
        }

        /// <summary>
        /// Produce, from the current file and information about the HID device
        /// a bootcontroller feedable file that may be used to replace the HypnosReader.exe
        /// file in an installation. The resulting file may be serialized as a SCFW file
        /// </summary>
        /// <param name="deviceInfo">The information object from <see cref="VelleNix.Device.ReadApplicationVersion"/></param>
        /// <param name="friendlyDeviceName">The </param>
        /// <param name="firmwareLocation">Absolute path to the original SCFW file. May be "\\Path\To\ReplacmentFile.scfw"</param>
        /// <param name="bootImageLocation">Absolute path to the target file, including filename. 
        /// May be "\\Path\To\UpgradeFile.bootimg"</param>
        /// <param name="bootloaderType">The producer that will be used to produce the boot image.
        /// May be set to null to get a file with summary information only.</param>
        /// <param name="deviceRevision">The desired revision of the device's firmware.
        /// May be set to null on devices that do no use the revision system effectively.
        /// <para>Example: "3.1.1a"</para>
        /// </param>
        internal static void SerializeBootImage(ModelInformation deviceInfo, string friendlyDeviceName, string firmwareLocation, string bootImageLocation, Type bootloaderType, ModelRevision deviceRevision)
        {
            // bootloaderType must derive from BootloaderBase and have a non-public parameterless
            // instance constructor, since no constructor arguments are passed.
            var bootloader = Activator.CreateInstance(bootloaderType, BindingFlags.NonPublic | BindingFlags.Instance, null, null, System.Threading.Thread.CurrentThread.CurrentCulture) as BootloaderBase;

            bootloader.SerializeBootImage(deviceInfo, friendlyDeviceName, firmwareLocation, bootImageLocation, deviceRevision);
        }

        /// <summary>
        /// Create the FirmwareInfo object
        /// </summary>
        /// <param name="deviceInfo">The information object from <see cref="VelleNix.Device.ReadApplicationVersion"/></param>
        /// <param name="friendlyDeviceName">The product line of the device</param>
        /// <param name="targetDeviceRevision">The desired revision of the device's firmware.
        /// May be set to null on devices that do no use the revision system effectively.
        /// <para>Example: "3.1.1a"</para>
        /// </param>
        protected virtual void UpdateFirmwareInfo(ModelInformation deviceInfo, string friendlyDeviceName, ModelRevision targetDeviceRevision)
        {
            // Virtual so a derived bootloader can add its own details before the image is written.
            FirmwareInfo.FinalizeMemoryMap(deviceInfo, friendlyDeviceName, targetDeviceRevision);
        }

        /// <summary>
        /// Intializes the <see cref="FirmwareInfo"/> object.
        /// </summary>
        /// <param name="stream">A memory stream that represents a valid VelleNixV2 SCFW file.</param>
        internal void LoadFirmware(Stream stream)
        {
            // Only a FileStream can be recognised as a packaged boot image, by its extension,
            // compared case-insensitively. Any other stream, including a MemoryStream holding a
            // boot image, is read as raw firmware bytes.
            if (stream is FileStream && Path.GetExtension(((FileStream)stream).Name).Equals(f.A(579036798), StringComparison.InvariantCultureIgnoreCase))
            {
                FirmwareInfo = DeSerializeFirmwareImage(stream);
            }
            else
            {
                Initialize(stream);
            }
        }

        /// <summary>
        /// Intializes the <see cref="FirmwareInfo"/> object.
        /// </summary>
        /// <param name="path">A valid full path to the VelleNixV2 SCFW file.</param>
        internal void LoadFirmware(string path)
        {
            // The stream can be closed once loading returns, because FirmwareInfo then holds its
            // own bytes.
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                LoadFirmware(stream);
        }

        /// <summary>
        /// Intializes the <see cref="FirmwareInfo"/> object.
        /// </summary>
        /// <param name="stream">A memory stream that represents a valid VelleNixV2 SCFW file.</param>
        protected virtual void Initialize(Stream stream)
        {
            byte[] bytes = null;
            // ToArray returns the whole buffer whatever the current Position, so no rewind is
            // needed here.
            if (stream is MemoryStream mem)
                bytes = mem.ToArray();
            else
            {
                // A seekable stream is rewound so the whole file is copied. A non-seekable stream
                // is copied from wherever it currently stands.
                if (stream.CanSeek && stream.Position != 0)
                    stream.Seek(0, SeekOrigin.Begin);
                using (MemoryStream ms = new MemoryStream())
                {
                    stream.CopyTo(ms);
                    bytes = ms.ToArray();
                }
            }
            // Only the memory map is set here. Model, revisions, name and date stay unset until
            // FinalizeMemoryMap.
            FirmwareInfo = new FirmwareFileInfo(bytes);
        }

        private void Serialize(string path)
        {
            // FileMode.Create overwrites any existing file at the path.
            using (var fs = File.Open(path, FileMode.Create))
            {
                var bf = new BinaryFormatter();
                using (var gs = new GZipStream(fs, CompressionMode.Compress))
                {
                    bf.Serialize(gs, FirmwareInfo);
                    // The compressed tail and gzip footer are written on close. This must happen
                    // before fs is disposed, or the file ends short.
                    gs.Close();
                }
            }
        }

        protected static FirmwareFileInfo DeSerializeFirmwareImage(Stream stream)
        {
            FirmwareFileInfo firmImage = default(FirmwareFileInfo);

            // The stream must be seekable. Disposing the GZipStream below also closes this stream.
            stream.Seek(0L, SeekOrigin.Begin);

            // Decompress memory blocks
            using (GZipStream gs = new GZipStream(stream, CompressionMode.Decompress))
            {
                // Deserialize our data and build the device already
                BinaryFormatter deserializer = new BinaryFormatter();
                // Only the types listed in FirmwareImageBinder resolve; any other type in the data
                // stops deserialization with a SerializationException.
                deserializer.Binder = new FirmwareImageBinder();
                firmImage = (FirmwareFileInfo)deserializer.Deserialize(gs);
            }


            return firmImage;
        }

        /// <summary>
        /// Limits the types that may be read from a boot image to those a firmware image holds
        /// </summary>
        private sealed class FirmwareImageBinder : SerializationBinder
        {
            /// <summary>
            /// Every type GetObjectData writes has to be listed here. Matching is by full type
            /// name, so renaming or moving FirmwareFileInfo makes existing boot images unreadable.
            /// </summary>
            private static readonly Type[] AllowedTypes = { typeof(FirmwareFileInfo), typeof(byte[]), typeof(string), typeof(DateTime), typeof(double), typeof(int) };

            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (Type allowed in AllowedTypes)
                {
                    // The assembly name is ignored, so an image written by another build of this
                    // assembly still binds.
                    if (allowed.FullName == typeName)
                        return allowed;
                }
                throw new SerializationException(string.Format("Type {0} is not allowed in a boot image.", typeName));
            }
        }

        #region Public Classes

        /// <summary>
        /// Delegate for a status update event
        /// </summary>
        /// <param name="message">The status message sent by the device</param>
        public delegate void BootloaderStatusChangedEventHandler(string message);

        /// <summary>
        /// Delegate for a firmware transfer progress update event
        /// </summary>
        /// <param name="totalNumberOfPages">The number of memory blocks</param>
        /// <param name="totalNumberOfMessages">The number of firmware upgrade messages</param>
        /// <param name="sentItems">The number of messages that have been sent.</param>
        public delegate void BootloaderProgressChangedEventHandler(int totalNumberOfPages, int totalNumberOfMessages, int sentItems);

        /// <summary>
        /// Wrapper class for the firmware file to be sent to the device. 
        /// </summary>
        [Serializable]
        internal class FirmwareFileInfo : ISerializable
        {
            private byte[] _memoryMap;
            /// <summary>
            /// Gets the firmware memory image.
            /// </summary>
            protected internal byte[] MemoryMap
            {
                get { return _memoryMap; }
                protected set { _memoryMap = value; }
            }

            internal int Length
            {
                // Requires MemoryMap to be set.
                get { return MemoryMap.Length; }
            }

            /// <summary>
            /// Version of the firmware file, as <see cref="FileVersion"/> holds it.
            /// </summary>
            internal int Version
            {
                get { return (int)FileVersion; }
            }

            private ModelInformation _supportedModel;
            /// <summary>
            /// Gets a information object that may be used to determine what type of device the firmware is made for.
            /// </summary>
            internal ModelInformation SupportedModel
            {
                get { return _supportedModel; }
            }
            private void SetSupportedModel(ModelInformation value)
            {
                _supportedModel = value;
            }

            private ModelRevision _minSupported;
            /// <summary>
            /// Gets the revision of the device's firmware that must be present to successfully install this firmware.
            /// May be null
            /// </summary>
            internal ModelRevision MinSupported
            {
                get { return _minSupported; }
            }
            private void SetMinSupported(ModelRevision value)
            {
                _minSupported = value;
            }

            private DateTime _creationDate;
            /// <summary>
            /// Gets the date and time of the creationg of this instance.
            /// </summary>
            internal DateTime CreationDate
            {
                get { return _creationDate; }
            }
            private void SetCreationDate(DateTime value)
            {
                _creationDate = value;
            }

            private double _fileVersion;
            /// <summary>
            /// Gets a value indicating what version of the memory upgrade file this instance was created wtih
            /// </summary>
            internal double FileVersion
            {
                get { return _fileVersion; }
            }
            private void SetFileVersion(double value)
            {
                _fileVersion = value;
            }

            private string _targetName;
            /// <summary>
            /// Gets the model product line number to which this instance applies.
            /// </summary>
            internal string TargetName
            {
                get { return _targetName; }
            }
            private void SetTargetName(string value)
            {
                _targetName = value;
            }

            /// <summary>
            /// Creates a new instance of the firmware file from a byte array.
            /// </summary>
            /// <param name="memory">A memory stream either containing or destined to contain the firmware file.</param>
            internal FirmwareFileInfo(byte[] memory)
            {
                // The array is stored as given, not copied, so later changes by the caller show up
                // in the image.
                MemoryMap = memory;
            }

            /// <summary>
            /// Creates a new instance of the firmware file from an existing <see cref="SerializationInfo"/> instance
            /// </summary>
            /// <param name="info">A serialization contianer that has firmware and other information</param>
            /// <param name="context">The type of context with which the instance will be used.</param>
            /// <exception cref="FileLoadException">The upgrade file revision could not be read</exception>
            internal FirmwareFileInfo(SerializationInfo info, StreamingContext context)
            {
                // The value names must stay identical to those written in GetObjectData. Values
                // are looked up by name, so the read order does not matter.
                SetTargetName(info.GetString(f.A(-1943380057)));
                MemoryMap = (byte[])info.GetValue(f.A(-1943380042), typeof(byte[]));
                SetSupportedModel(ModelInformation.ParseModelInformation((byte[])info.GetValue(f.A(-1943380026), typeof(byte[]))));
                // Stored in UTC and shown in local time, so the same instant reads correctly in
                // any time zone.
                SetCreationDate(info.GetDateTime(f.A(-1943380003)).ToLocalTime());
                SetFileVersion((double)info.GetInt32(f.A(-1943379986)));

                // Version 2.0 is the newest understood, and anything above it is refused. Versions
                // 1.0 and lower carry no minimum revision, so MinSupported stays null. For
                // example, 1.0 gives null and 2.0 reads it.
                if (FileVersion > 2.0)
                    throw new FileLoadException(ExceptionsRes.UnrecognizedFileVersion);
                else if (FileVersion > 1.0)
                    SetMinSupported(ModelRevision.Parse((byte[])info.GetValue(f.A(-1943382016), typeof(byte[]))));
            }

            /// <summary>
            /// Fills instance variables with information that will serialize them to a file.
            /// </summary>
            /// <param name="device">The device the firmware is destined to be installed on</param>
            /// <param name="targetDeviceRevision">The desired resulting version of the installed firmware</param>
            internal void FinalizeMemoryMap(Device device, ModelRevision targetDeviceRevision)
            {
                FinalizeMemoryMap(device.ModelInformation, device.Name, targetDeviceRevision);
            }

            /// <summary>
            /// Fills instance variables with information that will serialize them to a file.
            /// </summary>
            /// <param name="deviceInfo">The device information retrieved from the device.</param>
            /// <param name="friendlyDeviceName">The model product line number</param>
            /// <param name="targetDeviceRevision">The desired resulting version of the installed firmware</param>
            internal void FinalizeMemoryMap(ModelInformation deviceInfo, string friendlyDeviceName, ModelRevision targetDeviceRevision)
            {
                // These values replace anything read from a previous image, so a re-packaged image
                // always carries the new target.
                SetSupportedModel(deviceInfo);
                SetCreationDate(DateTime.UtcNow);
                // Stamped as 2.0 so readers of this image also load the minimum revision, or as
                // 1.0 when there is no minimum revision to store.
                SetFileVersion(targetDeviceRevision != null ? 2.0 : 1.0);
                SetTargetName(friendlyDeviceName);
                SetMinSupported(targetDeviceRevision);
            }

            #region ISerializable Members

            /// <summary>
            /// Every value name here must match the deserialization constructor, or images written
            /// now cannot be read back.
            /// </summary>
            public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue(f.A(-1943380057), TargetName);
                info.AddValue(f.A(-1943380042), (object)MemoryMap);
                info.AddValue(f.A(-1943380026), (object)SupportedModel.Bytes);
                info.AddValue(f.A(-1943380003), CreationDate.ToUniversalTime());
                info.AddValue(f.A(-1943379986), FileVersion);
                if (MinSupported != null)
                    info.AddValue(f.A(-1943382016), (object)MinSupported.Bytes);
            }

            #endregion
        }

        #endregion
    }
}
