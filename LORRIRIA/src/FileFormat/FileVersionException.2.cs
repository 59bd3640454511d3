/*
 * An exception in the file-format family that also carries the MTFF header read from the file, for
 * callers that catch it.
 */
using System;
using System.IO;

namespace LORRIRIA.FileFormat
{
    public class FileVersionException : FileFormatException
    {
        public FileVersionException(Uri location, string message, MTFFHeader header)
            : base(location, message)
        {
            Header = header;
        }

        public MTFFHeader Header { get; private set; }
    }
}
