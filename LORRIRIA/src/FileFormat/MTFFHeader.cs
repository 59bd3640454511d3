using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

using VelleNix;

using LORRIRIA.Helper_Classes;

namespace LORRIRIA.FileFormat
{
    /// <summary>
    /// Represents a VelleNix file header.
    /// </summary>
    [Serializable]
    public class MTFFHeader
    {
        /// <summary>
        /// Marker written as the first four bytes of a serialised header. GetHeader uses it to
        /// choose between the fixed byte layout and whole-object deserialisation, so changing the
        /// value sends existing files down the wrong path.
        /// </summary>
        public const int HEADER_SERIALIZATION_MANUAL = 11330376;

        /// <summary>
        /// The version number of the file format.  This number should be incremented whenever changes happen that are not 
        /// backwards compatible.  Changes that are backwards compatible should increment FILE_VERSION_MINOR.
        /// </summary>
        public const int FILE_VERSION_MAJOR = 1;
        public const int FILE_VERSION_MINOR = 0;
        /// <summary>
        /// The integer that identifies the latest header format.  This number is used to identify certain features
        /// of this header, such as when these fields were added, or if the header has become a non-text format.
        /// </summary>
        public const int HEADER_VERSION = 1;

        /// <summary>
        /// File format version Major. This should change whenever the format
        /// of the file changes.
        /// </summary>
        public int FileVersionMajor { get; private set; }
        /// <summary>
        /// File format version Minor. This should change whenever new properties
        /// are added to the file.
        /// </summary>
        public int FileVersionMinor { get; private set; }
        /// <summary>
        /// Header version.  Changes when the header is updated
        /// </summary>
        public int HeaderVersion { get; private set; }
        /// <summary>
        /// The version of the application that the file was generated with
        /// </summary>
        public Version AppVersion { get; private set; }
        /// <summary>
        /// The version of the VelleNix DLL that the file was generated with
        /// </summary>
        public Version MTVersion { get; private set; }
        /// <summary>
        /// The version of the CLR the file was generated with
        /// </summary>
        public Version CLRVersion { get; private set; }
        /// <summary>
        /// OS Version and information
        /// </summary>
        public OperatingSystem OSVersion { get; private set; }
        /// <summary>
        /// The amount of Logical Processors on the computer
        /// </summary>
        public int EECount { get; private set; }
        /// <summary>
        /// True if the OS is 64 bit
        /// </summary>
        public bool Is64BitOS { get; private set; }
        /// <summary>
        /// True if the application is running as a 64 bit process
        /// </summary>
        public bool Is64BitProcess { get; private set; }

        /// <summary>
        /// Generates a new header, retrieving all the values from the environment if necessary
        /// </summary>
        public MTFFHeader()
        {
            FileVersionMajor = 1;
            FileVersionMinor = 0;
            HeaderVersion = 1;
            AppVersion = Assembly.GetEntryAssembly().GetName().Version;
            MTVersion = Assembly.GetAssembly(typeof(VelleNix.Device)).GetName().Version;
            CLRVersion = Environment.Version;
            OSVersion = Environment.OSVersion;
            EECount = Environment.ProcessorCount;
            Is64BitOS = Environment.Is64BitOperatingSystem;
            Is64BitProcess = Environment.Is64BitProcess;
        }

        /// <summary>
        /// Layout, in BitConverter's platform byte order: marker at 0, major at 4, minor at 8,
        /// header version at 12, app version at 16, MT version at 32, CLR version at 48, processor
        /// count at 64, flag bytes at 68 and 69, and OS data from 70. GetHeader reads these fixed
        /// offsets, so order and sizes here must stay in step with it.
        /// </summary>
        public byte[] Serialise()
        {
            List<byte> result = new List<byte>();

            result.AddRange(BitConverter.GetBytes(HEADER_SERIALIZATION_MANUAL));
            result.AddRange(BitConverter.GetBytes(FileVersionMajor));
            result.AddRange(BitConverter.GetBytes(FileVersionMinor));
            result.AddRange(BitConverter.GetBytes(HeaderVersion));
            result.AddRange(VersionToBytes(AppVersion));
            result.AddRange(VersionToBytes(MTVersion));
            result.AddRange(VersionToBytes(CLRVersion));
            result.AddRange(BitConverter.GetBytes(EECount));
            // Each flag takes one byte, and GetHeader treats only the value 1 as true.
            result.Add((byte)(Is64BitOS ? 1 : 0));
            result.Add((byte)(Is64BitProcess ? 1 : 0));
            // This is the only part of variable length, and it goes last so that none of the fixed
            // offsets above depend on it.
            result.AddRange(SerializerHelper.SerializeToFile(OSVersion));

            return result.ToArray();
        }

        public static MTFFHeader GetHeader(byte[] headerBytes)
        {
            // A buffer shorter than four bytes makes BitConverter throw here.
            if (BitConverter.ToInt32(headerBytes, 0) == HEADER_SERIALIZATION_MANUAL)
            {
                // The environment values this constructor collects are all overwritten below with
                // the values from the file.
                MTFFHeader result = new MTFFHeader();

                result.FileVersionMajor = BitConverter.ToInt32(headerBytes, 4);
                result.FileVersionMinor = BitConverter.ToInt32(headerBytes, 8);
                result.HeaderVersion = BitConverter.ToInt32(headerBytes, 12);
                result.AppVersion = VersionFromBytes(headerBytes, 16);
                result.MTVersion = VersionFromBytes(headerBytes, 32);
                result.CLRVersion = VersionFromBytes(headerBytes, 48);
                result.EECount = BitConverter.ToInt32(headerBytes, 64);
                result.Is64BitOS = headerBytes[68] == 1;
                result.Is64BitProcess = headerBytes[69] == 1;
                // Everything from offset 70 to the end of the buffer is taken as the OS data.
                result.OSVersion = (OperatingSystem)SerializerHelper.DeserializeFromFile(headerBytes.Skip(70).ToArray());

                return result;
            }
            else
            {
                // A buffer without the marker must hold a whole serialised MTFFHeader, and
                // anything else fails the cast.
                return (MTFFHeader)SerializerHelper.DeserializeFromFile(headerBytes);
            }
        }

        /// <summary>
        /// Four Int32 components give 16 bytes per version, which is why the versions sit 16 bytes
        /// apart in the header.
        /// </summary>
        public static byte[] VersionToBytes(Version v)
        {
            List<byte> result = new List<byte>();

            result.AddRange(BitConverter.GetBytes(v.Major));
            result.AddRange(BitConverter.GetBytes(v.Minor));
            result.AddRange(BitConverter.GetBytes(v.Build));
            result.AddRange(BitConverter.GetBytes(v.Revision));

            return result.ToArray();
        }

        /// <summary>
        /// Reads back the 16 bytes that VersionToBytes wrote, starting at offset.
        /// </summary>
        public static Version VersionFromBytes(byte[] bytes, int offset)
        {
            int major, minor, build, revision;

            major = BitConverter.ToInt32(bytes, offset);
            minor = BitConverter.ToInt32(bytes, offset + 4);
            build = BitConverter.ToInt32(bytes, offset + 8);
            revision = BitConverter.ToInt32(bytes, offset + 12);

            return new Version(major, minor, build, revision);
        }
    }
}
