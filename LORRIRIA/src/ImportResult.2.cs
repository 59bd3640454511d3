/*
 * Holds one imported file's full path and a status, splitting the path into file name and folder
 * once in the constructor. Only Status can change afterwards, and it raises a change notification
 * for bound views.
 */
using MTCommon;
using System;
using System.Collections.Generic;
using System.Linq;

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

            if (fullPath.Contains(@"\"))
            {
                // Splits after the last backslash: "C:\a\b.txt" gives index 5, file name "b.txt"
                // and folder "C:\a\" with its trailing backslash; a null path throws at Contains.
                var endIdx = fullPath.LastIndexOf(@"\") + 1; 
                _fileName = fullPath.Substring(endIdx);
                _dirPath = fullPath.Remove(endIdx);
            }
            else
            {
                _fileName = fullPath;
            }
        }

        public string FullPath { get { return _fullPath; } }
        public string FileName { get { return _fileName; } }
        public string Path { get { return _dirPath ; } }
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
