/*
 * Appends formatted log lines to one file per day in a folder that can be changed, keeping one
 * StreamWriter open between writes. WriteLine reopens the file when no stream exists yet, when the
 * date has changed, or when SetFolderPath has flagged a new folder. InitializeStream closes the
 * old writer, builds the file name from the formatter's prefix, the date and the formatter's
 * extension, and writes the header only for a new file. Both public methods take _logLock.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Windows;

namespace LORRIRIA.Helper_Classes
{
    /// <summary>
    /// Class provides functionality to a thread-safe text writer that is specific to Application Log entries.
    /// </summary>
    public class LogWriter
    {
        #region Fields

        private readonly object _logLock = new object();
        /// <summary>
        /// Supplies the file name prefix, extension, header and line layout.
        /// </summary>
        private ILogDataFormatter _formatter;

        private string _logFolderPath;
        /// <summary>
        /// Date of the file that is open; compared with DateTime.Today on every write.
        /// </summary>
        private DateTime _currentDate;
        private StreamWriter _stream;
        /// <summary>
        /// Set by SetFolderPath and cleared after reopening, so the next write goes to the new
        /// folder.
        /// </summary>
        private bool _pathChanged;

        #endregion

        #region Constructors

        public LogWriter(string folderPath, ILogDataFormatter formatter)
        {
            _logFolderPath = folderPath;
            _formatter = formatter;
        }

        #endregion


        public void SetFolderPath(string path)
        {
            lock (_logLock)
            {
                _logFolderPath = path;
                _pathChanged = true;
            }
        }

        #region Methods

        public void WriteLine(string entry, bool includeUsername)
        {
            lock (_logLock)
            {
                DateTime today = DateTime.Today;
                // Because the check runs on every write, the first entry after midnight opens that
                // day's file.
                if ((_stream == null) || ((today != _currentDate)) || _pathChanged)
                {
                    _currentDate = today;

                    // Creates the folder if it is missing and does nothing when it already exists.
                    Directory.CreateDirectory(_logFolderPath);

                    //Initialize the stream
                    InitializeStream();
                    _pathChanged=false;
                }

                string dateTimeFormat = Helpers.GetDateTimeFormat();

                // The username is passed only when the caller asks for it and Secure is enabled;
                // otherwise the formatter gets an empty string.
                string username = includeUsername && LORRIRIA.Security.Secure.IsEnabled ? LORRIRIA.Security.Secure.CurrentUser.Username : string.Empty;
                string formattedEntry = _formatter.FormatLine(DateTime.Now.ToString(dateTimeFormat), username, entry);

                _stream.WriteLine(formattedEntry);
                // Flushing after every line keeps the file complete up to the last entry, at the
                // cost of one disk write per entry.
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

            // Gives prefix, underscore, four-digit year, then two-digit month and day separated by
            // dots, so files of one prefix sort by date.
            string dateString = string.Format("{0}_{1:0000}.{2:00}.{3:00}",
                _formatter.FileNamePrefix, _currentDate.Year, _currentDate.Month, _currentDate.Day);
            dateString += _formatter.FileExtension;
            string filePathWithName = Path.Combine(_logFolderPath, dateString);

            // Checked before opening, because the append-mode writer creates the file, after which
            // new and existing files could not be told apart.
            bool headerExists = File.Exists(filePathWithName);

            // Opened in append mode, so a restart on the same day continues the existing file.
            _stream = new StreamWriter(filePathWithName, true, Encoding.UTF8);

            //Add header if file is being created
            if (!headerExists)
            {
                if (!string.IsNullOrWhiteSpace(_formatter.Header))
                {
                    _stream.WriteLine(_formatter.Header);
                    _stream.Flush();
                }
            }
        }

        #endregion
    }
}
