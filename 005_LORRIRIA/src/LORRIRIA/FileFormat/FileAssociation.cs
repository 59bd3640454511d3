using System;
using System.IO;

namespace LORRIRIA.FileFormat
{
    public class FileAssociation
    {
        #region Methods

        public static bool IsMTFF(string filePath)
        {
            // The extension, including its dot, is upper-cased before comparing, so it only
            // matches if Extension is upper case.
            return Path.GetExtension(filePath).ToUpper().Equals(VelleNixFileFormat.Extension);
        }

        public static bool IsMTFF(FileInfo filePath)
        {
            return IsMTFF(filePath.FullName);
        }

        #endregion
    }
}
