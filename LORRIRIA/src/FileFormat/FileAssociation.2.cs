using System;
using System.IO;

namespace LORRIRIA.FileFormat
{
    public class FileAssociation
    {
        public static bool IsMTFF(String filePath)
        {
            // The upper-cased extension, including its dot, must equal
            // VelleNixFileFormat.Extension exactly, so that constant has to be upper case to
            // match.
            return Path.GetExtension(filePath).ToUpper().Equals(VelleNixFileFormat.Extension);
        }

        public static bool IsMTFF(FileInfo filePath)
        {
            return IsMTFF(filePath.FullName);
        }
    }
}
