using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media.Imaging;

using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports;

namespace LORRIRIA.FileFormat
{
    /// <summary>
    /// File layout: MTFF_HEADER, a 4-byte preview length, the preview data, a 4-byte header length,
    /// the header, a 4-byte report length, then the report. All lengths use BitConverter's platform
    /// byte order.
    /// </summary>
    public abstract class VelleNixFileFormat
    {
        /// <summary>
        /// Identification bytes written at the start of every file
        /// </summary>
        private static readonly byte[] MTFF_HEADER = new byte[] { 127, 126, 125, 124, 123, 122, 121, 120, 119, 118, 117, 116, 115, 114, 113, 112, 111, 110, 109, 108, 107, 106, 105, 104, 103, 102, 101, 100, 99, 98, 97, 96, 95, 94, 93, 92, 91, 90, 89, 88, 87, 86, 85, 84, 83, 82, 81, 80, 79, 78, 77, 76, 75, 74, 73, 72, 71, 70, 69, 68, 67, 66, 65, 64, 63, 62, 61, 60, 59, 58, 57, 56, 55, 54, 53, 52, 51, 50, 49, 48, 47, 46, 45, 44, 43, 42, 41, 40, 39, 38, 37, 36, 35, 34, 33, 32, 31, 30, 29, 28, 27, 26, 25, 24, 23, 22, 21, 20, 19, 18, 17, 16, 15, 14, 13, 12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2, 1, 0, 127, 126, 125, 124, 123, 122, 121, 120, 119, 118, 117, 116, 115, 114, 113, 112, 111, 110, 109, 108, 107, 106, 105, 104, 103, 102, 101, 100, 99, 98, 97, 96, 95, 94, 93, 92, 91, 90, 89, 88, 87, 86, 85, 84, 83, 82, 81, 80, 79, 78, 77, 76, 75, 74, 73, 72, 71, 70, 69, 68, 67, 66, 65, 64, 63, 62, 61, 60, 59, 58, 57, 56, 55, 54, 53, 52, 51, 50, 49, 48, 47, 46, 45, 44, 43, 42, 41, 40, 39, 38, 37, 36, 35, 34, 33, 32, 31, 30, 29, 28, 27, 26, 25, 24, 23, 22, 21, 20, 19, 18, 17, 16, 15, 14, 13, 12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2, 1, 0, 127, 126, 125, 124, 123, 122, 121, 120, 119, 118, 117, 116, 115, 114, 113, 112, 111, 110, 109, 108, 107, 106, 105, 104, 103, 102, 101, 100, 99, 98, 97, 96, 95, 94, 93, 92, 91, 90, 89, 88, 87, 86, 85, 84, 83, 82, 81, 80, 79, 78, 77, 76, 75, 74, 73, 72, 71, 70, 69, 68, 67, 66, 65, 64, 63, 62, 61, 60, 59, 58, 57, 56, 55, 54, 53, 52, 51, 50, 49, 48, 47, 46, 45, 44, 43, 42, 41, 40, 39, 38, 37, 36, 35, 34, 33, 32, 31, 30, 29, 28, 27, 26, 25, 24, 23, 22, 21, 20, 19, 18, 17, 16, 15, 14, 13, 12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2, 1, 0 };

        /// <summary>
        /// Generates a new file of which type must be specified in a derived class
        /// </summary>
        protected VelleNixFileFormat(MTFFHeader header)
        {
            Header = header;
        }

        /// <summary>
        /// Generates a new file of which type must be specified in a derived class, generating a new header automatically
        /// </summary>
        public VelleNixFileFormat(BitmapImage preview)
        {
            Header = new MTFFHeader();
            _preview = preview;
        }


        /// <summary>
        /// Retrieves the header bytes from the file bytes
        /// </summary>
        public static byte[] GetHeaderBytes(byte[] fileBytes, int offset, string fileName)
        {
            int headerLength = BitConverter.ToInt32(fileBytes, offset);

            // The data and its own 4-byte prefix must fit in the buffer. For example, offset 400
            // with length 100 needs at least 504 bytes.
            if (headerLength + offset + 4 > fileBytes.Length)
            {
                throw new FileFormatException(new Uri(fileName), ExceptionsRes.UnrecognizedFileFormat);
            }

            byte[] headerByte = new byte[headerLength];

            Array.Copy(fileBytes, offset + 4, headerByte, 0, headerLength);

            return headerByte;
        }

        public static MTFFHeader GetHeader(byte[] fileBytes)
        {
            return MTFFHeader.GetHeader(fileBytes);
        }

        /// <summary>
        /// The file name extension for the save format
        /// </summary>
        public static string Extension
        {
            get { return ".MTFF.mtmak"; }
        }

        /// <summary>
        /// Gets the file filter
        /// </summary>
        public static string Filter
        {
            // Description and pattern are separated by '|', as file dialog filters expect.
            get { return Resources.ReportFilesFileType + " (*" + Extension + ")|*" + Extension; }
        }

        public static void ValidateHeader(MTFFHeader header, string fileName)
        {
            // Older versions pass. With the current 1.0, a file at 1.1 or 2.0 is rejected, while
            // 1.0 or any 0.x file loads.
            if (header.FileVersionMajor > MTFFHeader.FILE_VERSION_MAJOR ||
                (header.FileVersionMajor == MTFFHeader.FILE_VERSION_MAJOR && header.FileVersionMinor > MTFFHeader.FILE_VERSION_MINOR))
            {
                throw new FileVersionException(new Uri(fileName), ExceptionsRes.FileNotCompatible, header);
            }
        }

        /// <summary>
        /// Returns a buffer the size of the preview image stored at the given offset
        /// </summary>
        public static byte[] GetPreview(byte[] fileBytes, int headerOffset, string fileName)
        {
            int previewLength = BitConverter.ToInt32(fileBytes, headerOffset);

            if (previewLength + headerOffset + 4 > fileBytes.Length)
            {
                throw new FileFormatException(new Uri(fileName), ExceptionsRes.UnrecognizedFileFormat);
            }

            // Only the length of this buffer matters. It is zero-filled and lets Load step past
            // the preview without copying it.
            return new byte[previewLength];
        }

        /// <summary>
        /// Retrieves the length of the report portion of the byte-array
        /// </summary>
        private static int GetReportLength(byte[] fileBytes, int offset, string fileName)
        {
            int length = BitConverter.ToInt32(fileBytes, offset);

            if (length + offset + 4 > fileBytes.Length)
            {
                throw new FileFormatException(new Uri(fileName), ExceptionsRes.UnrecognizedFileFormat);
            }

            return length;
        }

        /// <summary>
        /// Loads from the file.
        /// </summary>
        /// <param name="FileName">Name of the file.</param>
        /// <exception cref="System.IO.FileFormatException">Unrecognized File Format</exception>
        public static VelleNixFileFormat Load(string FileName)
        {
            // The name is unescaped only for reading; the exceptions below build their Uri from
            // the name as given.
            byte[] rawFileBytes = File.ReadAllBytes(Uri.UnescapeDataString(FileName));

            if (!TestHeaderBytes(rawFileBytes))
            {
                throw new FileFormatException(new Uri(FileName), ExceptionsRes.UnrecognizedFileFormat);
            }

            //preview bytes are not used, but are required to get the header bytes and
            //to get the file length
            byte[] previewBytes = GetPreview(rawFileBytes, MTFF_HEADER.Length, FileName);
            // The header length comes after the identification bytes, the 4-byte preview length
            // and the preview data.
            byte[] headerBytes = GetHeaderBytes(rawFileBytes, MTFF_HEADER.Length + previewBytes.Length + 4, FileName);

            MTFFHeader header = GetHeader(headerBytes);
            // Checked before the report is touched, so a newer file is rejected before any
            // deserialisation is attempted.
            ValidateHeader(header, FileName);

            // For example, with no preview and a 100-byte header, the header length is at
            // MTFF_HEADER.Length + 4, the header at +8, the report length at +108 and the report
            // at +112.
            int reportLength = GetReportLength(rawFileBytes,
                MTFF_HEADER.Length + previewBytes.Length + headerBytes.Length + 4 + 4,
                FileName);
            byte[] reportBytes = new byte[reportLength];
            Array.Copy(rawFileBytes, headerBytes.Length + previewBytes.Length + MTFF_HEADER.Length + 4 + 4 + 4, reportBytes, 0, reportLength);

            object file = null;
            file = SerializerHelper.DeserializeFromFile(reportBytes);

            if (file is MTReportCollection)
            {
                // The nested initializer sets OldFileName on the collection the constructor holds;
                // it does not replace that collection.
                return new MTFFCollectionReport((file as MTReportCollection), header)
                {
                    Collection = { OldFileName = FileName }
                };
            }
            else if (file is ByteBinSerializerHelper)
            {
                // These likewise set properties on the Report the constructor fetched, marking it
                // as saved to this file.
                return new MTFFReport((file as ByteBinSerializerHelper), header)
                                {
                                    Report =
                                    {
                                        LastSaveLocation = FileName,
                                        Saved = true,
                                        LastSaveDestination = Reports.SaveDestination.File
                                    }
                                };
            }

            // Any other deserialised type is not a known report.
            throw new FileFormatException(ExceptionsRes.UnrecognizedFileFormat);
        }

        private static bool TestHeaderBytes(byte[] fileBytes)
        {
            // Take yields fewer elements for a short file, so a file shorter than the
            // identification bytes is rejected rather than throwing.
            return fileBytes.Take(MTFF_HEADER.Length).SequenceEqual(MTFF_HEADER);
        }

        private BitmapImage _preview;

        /// <summary>
        /// The File Version Header
        /// </summary>
        public MTFFHeader Header { get; private set; }

        /// <summary>
        /// Saves to the file.
        /// </summary>
        /// <param name="FileName">Name of the file.</param>
        public void Save(string FileName)
        {
            if (Header == null)
                throw new ArgumentException(ExceptionsRes.HeaderCannotBeNull);

            List<byte> fileBytes = new List<byte>();

            fileBytes.AddRange(MTFF_HEADER);

            // A missing preview is recorded as length 0 so that Load can still find the header
            // offset.
            if (_preview == null)
            {
                //write a 0 to the preview image length
                fileBytes.AddRange(BitConverter.GetBytes(0U));
            }

            byte[] headerBytes = Header.Serialise();
            // GetHeaderBytes reads this prefix to know how many header bytes follow.
            fileBytes.AddRange(BitConverter.GetBytes(headerBytes.Length));
            fileBytes.AddRange(headerBytes);

            // Derived classes must write their own 4-byte length prefix, because Load reads one
            // before the report data.
            fileBytes.AddRange(GetReportBytes());

            // Any existing file at this path is replaced.
            File.WriteAllBytes(FileName, fileBytes.ToArray());
        }

        /// <summary>
        /// Returns the bytes of the actual report to be saved into the file
        /// </summary>
        protected abstract IEnumerable<byte> GetReportBytes();
    }
}
