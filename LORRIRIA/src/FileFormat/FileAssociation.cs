using System;
using System.IO;

namespace LORRIRIA.FileFormat
{
    public class FileAssociation
    {
        #region Methods

        public static bool IsMTFF(string filePath)
        {
            // Both sides are upper-cased, so the extension matches in any case.
            return Path.GetExtension(filePath).ToUpper().Equals(VelleNixFileFormat.Extension.ToUpper());
        }

        public static bool IsMTFF(FileInfo filePath)
        {
            return IsMTFF(filePath.FullName);
        }

        #endregion
    }
}
