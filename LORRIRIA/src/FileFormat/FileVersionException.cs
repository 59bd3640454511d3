/*
 * A file format exception that also carries the MTFFHeader passed to its constructor, exposed
 * read-only through Header so that handlers can inspect it.
 */
using System;
using System.IO;

namespace LORRIRIA.FileFormat
{
    public class FileVersionException : FileFormatException
    {
        #region Fields

        private MTFFHeader _header;

        #endregion Fields

        #region Constructor

        public FileVersionException(Uri location, string message, MTFFHeader header)
            : base(location, message)
        {
            Header = header;
        }

        #endregion Constructor

        #region Properties

        public MTFFHeader Header
        {
            get { return _header; }
            private set { _header = value; }
        }

        #endregion Properties
    }
}
