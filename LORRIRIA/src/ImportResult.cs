/*
 * Holds one imported path and its status. The constructor splits the path at its last backslash
 * into a file name and a directory. Afterwards only Status can change, and setting it raises a
 * change notification.
 */
using VelleNix.Helpers;

namespace LORRIRIA
{
    public class ImportResult : NotifyPropertyChangedBase
    {
        private string _fullPath = string.Empty;
        private string _fileName = string.Empty;
        private string _dirPath = string.Empty;
        private string _status = string.Empty;
        public ImportResult(string fullPath, string status)
        {
            _status = status;
            _fullPath = fullPath;
            if (fullPath.Contains("\\"))
            {
                // For "C:\a\b.txt" the last backslash is at 4, so index is 5: FileName becomes
                // "b.txt" and Path becomes "C:\a\", keeping the trailing backslash.
                int index = fullPath.LastIndexOf("\\") + 1;
                _fileName = fullPath.Substring(index);
                _dirPath = fullPath.Remove(index);
            }
            else
            {
                // With no backslash the whole string is the file name and Path stays empty.
                _fileName = fullPath;
            }
        }

        public string FullPath { get { return _fullPath; } }
        public string FileName { get { return _fileName; } }
        public string Path { get { return _dirPath; } }

        public string Status
        {
            get { return _status; }
            set
            {
                _status = value;
                OnPropertyChanged("Status");
            }
        }
    }
}
