/*
 * Reads and writes the report file format: an eight-byte signature, a length-prefixed PNG preview,
 * a length-prefixed header and a length-prefixed serialized report, with each length stored as a
 * four-byte int. Save in the abstract base writes these sections in that order and takes the
 * report section from the subclass's GetReportBytes. Load checks the signature, steps over the
 * preview by its length, decodes and version-checks the header through MTFFHeader, then
 * deserializes the report bytes and builds an MTFFReport or MTFFCollectionReport from the result.
 * MTFFHeader captures the running environment when constructed and packs it into a fixed-offset
 * byte layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime;
using System.Windows.Media.Imaging;
using VelleNix;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
namespace LORRIRIA.FileFormat
{
    /// <summary>
    /// Serialise and GetHeader share fixed byte offsets, so a field added to one must be added at
    /// the same position in the other.
    /// </summary>
    [Serializable]
    public class MTFFHeader
    {
        /// <summary>
        /// Serialise writes this as the first four bytes, and GetHeader uses it to choose the
        /// fixed-offset layout over whole-object deserialization.
        /// </summary>
        public const int HEADER_SERIALIZATION_MANUAL = 0xACE348;

        // Version number of the MTFF file
        public const int FILE_VERSION_MAJOR = 1;
        public const int FILE_VERSION_MINOR = 0;

        // If significant changes are made to the make-up of the MTFF file,
        // this number should be incremented to something greater than the current header version;
        public const int HEADER_VERSION = 1;
        
        /// <summary>
        /// Fills every property from the current process, so a new header describes the machine
        /// that saves the file; GetHeader also calls this and then overwrites each value with what
        /// it read.
        /// </summary>
        public MTFFHeader()
        {
            FileVersionMajor = FILE_VERSION_MAJOR;
            FileVersionMinor = FILE_VERSION_MINOR;
            HeaderVersion = HEADER_VERSION;
            AppVersion = Assembly.GetEntryAssembly().GetName().Version;
            MTVersion = Assembly.GetAssembly(typeof(VelleNix.Device)).GetName().Version;
            CLRVersion = Environment.Version;
            OSVersion = Environment.OSVersion;
            EECount = Environment.ProcessorCount;
            Is64BitOS = Environment.Is64BitOperatingSystem;
            Is64BitProcess = Environment.Is64BitProcess;
        }

        #region Properties

        public int FileVersionMajor { get; private set; }
        public int FileVersionMinor { get; private set; }
        public int HeaderVersion { get; private set; }
        public Version AppVersion { get; private set; }
        public Version MTVersion { get; private set; }
        public Version CLRVersion { get; private set; }
        public OperatingSystem OSVersion { get; private set; }
        public int EECount { get; private set; }
        public bool Is64BitOS { get; private set; }
        public bool Is64BitProcess { get; private set; }

        #endregion

        #region Serialisation / Deserialisation

        /// <summary>
        /// The layout is in the platform's byte order: marker at 0, major at 4, minor at 8, header
        /// version at 12, three 16-byte versions at 16, 32 and 48, processor count at 64, the two
        /// flags as single bytes at 68 and 69, then the serialized OperatingSystem from 70 to the
        /// end.
        /// </summary>
        public byte[] Serialise()
        {
            List<byte> byteList = new List<byte>();
            byteList.AddRange(BitConverter.GetBytes(HEADER_SERIALIZATION_MANUAL));
            byteList.AddRange(BitConverter.GetBytes(FileVersionMajor));
            byteList.AddRange(BitConverter.GetBytes(FileVersionMinor));
            byteList.AddRange(BitConverter.GetBytes(HeaderVersion));
            byteList.AddRange(VersionToBytes(AppVersion));
            byteList.AddRange(VersionToBytes(MTVersion));
            byteList.AddRange(VersionToBytes(CLRVersion));
            byteList.AddRange(BitConverter.GetBytes(EECount));
            // Each flag is one byte holding 1 or 0, and GetHeader treats only 1 as true.
            byteList.Add((byte) (Is64BitOS ? 1 : 0));
            byteList.Add((byte) (Is64BitProcess ? 1 : 0));
            byteList.AddRange(SerializerHelper.SerializeToFile(OSVersion));

            return byteList.ToArray();
        }

        /// <summary>
        /// Expects only the header section. If the first four bytes are not the marker, the whole
        /// array goes to SerializerHelper and is cast to MTFFHeader. In the manual layout
        /// CLRVersion starts at 48 because the three ints and two 16-byte versions before it fill
        /// bytes 0 to 47.
        /// </summary>
        public static MTFFHeader GetHeader(byte[] headerBytes)
        {
            if (BitConverter.ToInt32(headerBytes, 0) == HEADER_SERIALIZATION_MANUAL)
            {
                MTFFHeader header = new MTFFHeader();
                header.FileVersionMajor = BitConverter.ToInt32(headerBytes, 4);
                header.FileVersionMinor = BitConverter.ToInt32(headerBytes, 8);
                header.HeaderVersion = BitConverter.ToInt32(headerBytes, 12);
                header.AppVersion = VersionFromBytes(headerBytes, 16);
                header.MTVersion = VersionFromBytes(headerBytes, 32);
                header.CLRVersion = VersionFromBytes(headerBytes, 48);
                header.EECount = BitConverter.ToInt32(headerBytes, 64);
                header.Is64BitOS = headerBytes[68] == 1;
                header.Is64BitProcess = headerBytes[69] == 1;
                // OSVersion has variable length and is stored last, so Skip(70) takes everything
                // that remains.
                header.OSVersion =
                    (OperatingSystem) SerializerHelper.DeserializeFromFile(headerBytes.Skip(70).ToArray());

                return header;
            }
            else
            {
                return (MTFFHeader) SerializerHelper.DeserializeFromFile(headerBytes);
            }
        }

        /// <summary>
        /// Each component becomes four bytes, so every version takes exactly 16 bytes, which the
        /// 16-byte strides in GetHeader rely on.
        /// </summary>
        public static byte[] VersionToBytes(Version v)
        {
            List<byte> byteList = new List<byte>();
            byteList.AddRange(BitConverter.GetBytes(v.Major));
            byteList.AddRange(BitConverter.GetBytes(v.Minor));
            byteList.AddRange(BitConverter.GetBytes(v.Build));
            byteList.AddRange(BitConverter.GetBytes(v.Revision));
            return byteList.ToArray();
        }

        /// <summary>
        /// Reads the four ints at offset, offset + 4, offset + 8 and offset + 12, in the same order
        /// VersionToBytes wrote them.
        /// </summary>
        public static Version VersionFromBytes(byte[] bytes, int offset)
        {
            int major = BitConverter.ToInt32(bytes, offset);
            int minor = BitConverter.ToInt32(bytes, 4 + offset);
            int build = BitConverter.ToInt32(bytes, 8 + offset); 
            int revision = BitConverter.ToInt32(bytes, 12 + offset);

            return new Version(major, minor, build, revision);
        }

        #endregion
    }

    /// <summary>
    /// A report built by the public constructor gets a fresh header from the base constructor and
    /// no preview.
    /// </summary>
    public class MTFFReport : VelleNixFileFormat
    {
        public MTFFReport(MTReport report)
        {
            Report = report;
        }

        /// <summary>
        /// Load uses this constructor once the report section has deserialized to a
        /// ByteBinSerializerHelper; it fetches the report stored under key 0 and keeps the header
        /// read from the file.
        /// </summary>
        internal MTFFReport(ByteBinSerializerHelper helper, MTFFHeader header) : base(header)
        {
            this.Report = helper.FetchReportByKey(0);
        }

        public MTReport Report { get; private set; }

        /// <summary>
        /// Stores the report through IReportModifications in a new ByteBinSerializerHelper,
        /// serializes that helper, and prefixes the result with its four-byte length; Load reads
        /// that length before deserializing the bytes that follow, so the prefix must stay.
        /// </summary>
        protected override IEnumerable<byte> GetReportBytes()
        {
                // Create temporary byte array of report byte-encoded mtreport
                ByteBinSerializerHelper helper = new ByteBinSerializerHelper();
                helper.StoreObject((IReportModifications)this.Report);
                byte[] reportBytes = SerializerHelper.SerializeToFile(helper);

                // Make temporary list of bytes then add to them the length of reportBytes byte[] and the bytes themselves.
                List<byte> newReportBytes = new List<byte>();
                newReportBytes.AddRange(BitConverter.GetBytes(reportBytes.Length));
                newReportBytes.AddRange(reportBytes);

            return newReportBytes;
        }
    }
    public abstract class VelleNixFileFormat
    {
        /// <summary>
        /// Every saved file opens with this eight-byte signature, and TestHeaderBytes compares the
        /// file's first eight bytes against it.
        /// </summary>
        private static readonly byte[] MTFF_HEADER = new byte[] { 0x4D, 0x54, 0x72, 0x70 , 0x0D, 0x0A, 0x1A, 0x00 };

        /// <summary>
        /// Save encodes this as PNG and writes a zero preview length when it is null.
        /// </summary>
        private BitmapImage _preview;

        protected abstract IEnumerable<byte> GetReportBytes();

        protected VelleNixFileFormat() : this(new MTFFHeader())
        {
        }

        protected VelleNixFileFormat(MTFFHeader header)
        {
            Header = header;
        }

        /// <summary>
        /// The header is taken from the current environment, as in the parameterless constructor.
        /// </summary>
        public VelleNixFileFormat(BitmapImage preview)
        {
            Header = new MTFFHeader();
            _preview = preview;
        }

        /// <summary>
        /// Reads a four-byte length at offset and copies that many bytes starting just after it. It
        /// throws FileFormatException when the length field plus the data would run past the end of
        /// the array. For example, with offset 12 and length 100 it returns bytes 16 to 115, and
        /// the array needs at least 116 bytes.
        /// </summary>
        public static byte[] GetHeaderBytes(byte[] fileBytes, int offset, string fileName)
        {
            int headerLen = BitConverter.ToInt32(fileBytes, offset);
            if (headerLen + offset + 4 > fileBytes.Length)
                throw new FileFormatException(new Uri(fileName), Properties.ExceptionsRes.UnrecognizedFileFormat);

            byte[] headerBytes = new byte[headerLen];

            Array.Copy(fileBytes, offset + 4, headerBytes, 0, headerLen);

            return headerBytes;
        }

        public static MTFFHeader GetHeader(byte[] fileBytes)
        {
            return MTFFHeader.GetHeader(fileBytes);
        }

        public static string Extension => ".mtrp";

        public static string Filter => Properties.Resources.ReportFilesFileType + "|*" + Extension;

        /// <summary>
        /// Rejects only files newer than this reader: 1.1 against 1.0 throws, while 0.x or 1.0
        /// pass. HeaderVersion is not compared.
        /// </summary>
        public static void ValidateHeader(MTFFHeader header, string fileName)
        {
            if ((header.FileVersionMajor > MTFFHeader.FILE_VERSION_MAJOR) ||
                ((header.FileVersionMajor == MTFFHeader.FILE_VERSION_MAJOR) && (header.FileVersionMinor > MTFFHeader.FILE_VERSION_MINOR)))

                throw new FileVersionException(new Uri(fileName), Properties.ExceptionsRes.FileNotCompatible, header);
        }

        /// <summary>
        /// Checks the stored preview length against the array size and returns a new array of that
        /// length; Load uses only its Length to find where the header section starts.
        /// </summary>
        public static byte[] GetPreview(byte[] fileBytes, int headerOffset, string fileName)
        {
            int previewLen = BitConverter.ToInt32(fileBytes , headerOffset);
            if (previewLen + headerOffset + 4 > fileBytes.Length)
                throw new FileFormatException(new Uri(fileName), Properties.ExceptionsRes.UnrecognizedFileFormat);

            return new byte[previewLen];
        }

        private static int GetReportLength(byte[] fileBytes, int offset, string fileName)
        {
            int reportLen = BitConverter.ToInt32(fileBytes, offset);
            if ((reportLen + offset + 4) > fileBytes.Length)
                throw new FileFormatException(new Uri(fileName), Properties.ExceptionsRes.UnrecognizedFileFormat);

            return reportLen;
        }

        /// <summary>
        /// Offsets follow Save's layout: preview length at 8, header length at 12 + P, report
        /// length at 16 + P + H and report data at 20 + P + H, where P and H are the preview and
        /// header sizes. With no preview and a 90-byte header, the report length sits at 106 and
        /// its data starts at 110.
        /// </summary>
        public static VelleNixFileFormat Load(string FileName)
        {
            // The name is URI-unescaped for reading, while the exception paths build their Uri
            // from the name as passed.
            byte[] fileBytes = File.ReadAllBytes(Uri.UnescapeDataString(FileName));

            if (TestHeaderBytes(fileBytes) == false)
                throw new FileFormatException(new Uri(FileName), Properties.ExceptionsRes.UnrecognizedFileFormat);

            // Read Preview Image Bytes
            byte[] previewBytes = GetPreview(fileBytes, (int)MTFF_HEADER.Length, FileName);

            // Read Header Bytes
            byte[] headerBytes = GetHeaderBytes(fileBytes, (int) MTFF_HEADER.Length + previewBytes.Length + 4,
                FileName);

            // Validate Header
            MTFFHeader mtffHeader = GetHeader(headerBytes);
            ValidateHeader(mtffHeader,FileName);

            //Fetch Report Length 
            int reportLen = GetReportLength(fileBytes, (int) MTFF_HEADER.Length + previewBytes.Length + headerBytes.Length + 4 + 4, FileName);

            //Load reportBytes
            byte[] reportBytes = new byte[reportLen];
            Array.Copy(fileBytes, headerBytes.Length + 
                                previewBytes.Length +  
                                MTFF_HEADER.Length + 4 + 4 + 4,
                                reportBytes, 0, reportLen);

            // Pass reportBytes in to loader and let it handle the rest.
            object obj = SerializerHelper.DeserializeFromFile(reportBytes);
            // A collection result is wrapped with the header and records the path it was loaded
            // from.
            if (obj is MTReportCollection)
                return new MTFFCollectionReport((MTReportCollection) obj, mtffHeader) {Collection = {OldFileName = FileName}};

            // A single report records this path as its last file save location and is marked
            // saved; any other object is treated as an unrecognised format.
            return (obj is ByteBinSerializerHelper)
                ? new MTFFReport(obj as ByteBinSerializerHelper, mtffHeader)
                {
                    Report =
                        {LastSaveLocation = FileName, Saved = true, LastSaveDestination = SaveDestination.File}
                }
                : throw new FileFormatException(Properties.ExceptionsRes.UnrecognizedFileFormat);
        }

        /// <summary>
        /// For a file shorter than eight bytes, Take returns fewer bytes, so SequenceEqual returns
        /// false instead of throwing.
        /// </summary>
        private static bool TestHeaderBytes(byte[] fileBytes)
        {
            return (fileBytes.Take(MTFF_HEADER.Length).SequenceEqual(MTFF_HEADER));
        }

        #region Properties

        public MTFFHeader Header { get; private set; }

        #endregion

        /// <summary>
        /// Writes the sections in the order Load expects and replaces any existing file at the
        /// path; the report section and its length prefix come from the subclass.
        /// </summary>
        public void Save(string FileName)
        {
            if (Header == null)
                throw new ArgumentException(Properties.ExceptionsRes.HeaderCannotBeNull);

            List<byte> byteList = new List<byte>();
                       
            // Add MTRP Header for a valid report file
            byteList.AddRange(MTFF_HEADER);
            // Add in the length of the preview bytes
            if (_preview == null)
                byteList.AddRange(BitConverter.GetBytes(0U));
            else
            {
                // The preview is written as a single-frame PNG, and its byte length is stored just
                // before it.
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(_preview));
                using (MemoryStream ms = new MemoryStream())
                {
                    encoder.Save(ms);
                    byte[] previewBytes = ms.ToArray();
                    byteList.AddRange(BitConverter.GetBytes(previewBytes.Length));
                    byteList.AddRange(previewBytes);
                }
            }

            //Add in the length of the header bytes
            byte[] headerBytes = Header.Serialise();
            // The length goes before the header bytes so GetHeaderBytes can slice them out.
            byteList.AddRange(BitConverter.GetBytes(headerBytes.Length));
                        
            byteList.AddRange(headerBytes);
            
            byteList.AddRange(this.GetReportBytes());

            File.WriteAllBytes(FileName, byteList.ToArray());

        }
    }
}
