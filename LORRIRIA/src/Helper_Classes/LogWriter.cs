using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using LORRIRIA.Security;

namespace LORRIRIA.Helper_Classes
{
    public class ExternalFilePreviewImageSurrogate : IDragPreviewImage
    {
        /// <summary>
        /// Static, so every instance shares this image; it is created on the first PreviewImage
        /// read.
        /// </summary>
        private static System.Windows.Media.ImageSource _previewImage;
        private string _previewName;
        public ExternalFilePreviewImageSurrogate(string previewName)
        {
            // Only the last path segment is kept, so a full path such as "dir\map.dat" becomes
            // "map.dat".
            _previewName = System.IO.Path.GetFileName(previewName);
        }
        public System.Windows.Media.ImageSource PreviewImage
        {
            get
            {
                if (_previewImage == null)
                    _previewImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/LORRIRIA;component/Images/chartmap.ico"));
                return _previewImage;
            }
        }
        public string PreviewName
        {
            get { return _previewName; }
        }
    }

    public class LogWriter
    {
        private readonly Object _logLock = new Object();
        private ILogDataFormatter _formatter;
        private string _logFolderPath;
        private DateTime _currentDate;
        private StreamWriter _stream;
        /// <summary>
        /// Set by SetFolderPath so that the next WriteLine opens a file in the new folder.
        /// </summary>
        private bool _pathChanged;
        public LogWriter(string folderPath, ILogDataFormatter formatter)
        {
            _logFolderPath = folderPath;
            _formatter = formatter;
        }
        public void SetFolderPath(string path)
        {
            lock (_logLock)
            {
                _logFolderPath = path;
                _pathChanged = true;
            }
        }
        public void WriteLine(string entry, bool includeUsername)
        {
            lock (_logLock)
            {
                DateTime now = DateTime.Today;
                // The file is reopened on the first write, when the day rolls over, or after a
                // folder change.
                if (_stream == null || now != _currentDate || _pathChanged)
                {
                    this._currentDate = now;
                    Directory.CreateDirectory(_logFolderPath);
                    InitializeStream();
                    _pathChanged = false;
                }

                DateTime timestamp = DateTime.Now;
                string timeFormat = Helpers.GetDateTimeFormat();
                // The username is empty unless the caller asks for it and Secure is enabled.
                string username = includeUsername && Secure.IsEnabled ? Secure.CurrentUser.Username : string.Empty;
                var logLine = _formatter.FormatLine(timestamp.ToString(timeFormat), username, entry);
                _stream.WriteLine(logLine);
                // Flushing after each line puts every entry in the file without waiting for the
                // writer to close.
                _stream.Flush();
            }
        }

        private void InitializeStream()
        {
            if (_stream != null)
            {
                _stream.Close();
                _stream = null;
            }

            // Month and day are not zero-padded, so month 3, day 7 gives "..._3_7".
            var filename = string.Format("{0}_{1}_{2}_{3}", _formatter.FileNamePrefix, _currentDate.Year, _currentDate.Month, _currentDate.Day);
            filename += _formatter.FileExtension;

            var fullFilename = Path.Combine(_logFolderPath, filename);
            // Existence is checked before opening, because opening creates the file; the header
            // goes only into a new file.
            var fileExists = File.Exists(fullFilename);
            _stream = new StreamWriter(fullFilename, true, Encoding.UTF8);
            if (!fileExists)
            {
                if (!string.IsNullOrWhiteSpace(_formatter.Header))
                {
                    _stream.WriteLine(_formatter.Header);
                    _stream.Flush();
                }
            }
        }
    }
}
