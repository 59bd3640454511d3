/*
 * Writes timestamped lines to numbered log files in one directory, named from a base name, a
 * three-digit number and an extension, and lists or reads those files back. WriteLine, under a
 * lock, opens the current file on first use. It moves to the next number once the file passes ten
 * million bytes, and flushes each line as soon as it is appended. Opening a file also deletes
 * files older than 14 days while the directory holds more than 14 files. LogInfo and Dispose close
 * the writer, and the next active WriteLine reopens the highest-numbered file, so closing does not
 * end the log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PRIRONOR.Cloud.Common.DB;

namespace PRIRONOR.Cloud.Common
{
    public class CloudAppLog : IDisposable
    {
        /// <summary>
        /// Holds exactly one trailing underscore after construction, which separates the name from
        /// the numeric suffix.
        /// </summary>
        private string _basename;
        /// <summary>
        /// Serializes WriteLine, including opening the stream and the rollover check.
        /// </summary>
        private object _lockObj = new object();
        private bool _console;
        private bool _debug=false;
        private string _dir;
        private string _extension;
        /// <summary>
        /// Null until the first active WriteLine. CloseStream resets it to null, so the next write
        /// reopens the current file.
        /// </summary>
        private StreamWriter _stream = null;

        public string Dir { get { return this._dir; } }

        public string BaseName { get { return this._basename; } }

        /// <summary>
        /// Names the highest-numbered existing file, or number 000 when none exists, without
        /// opening it.
        /// </summary>
        public string FileName { get { return this.getFileName(false); } }

        /// <summary>
        /// Lines go to the file only while this is true. The console echo in WriteLine does not
        /// depend on it.
        /// </summary>
        public bool Active { get; set; } = false;

        /// <summary>
        /// Built from GetFileList, so it uses the same pattern and the same oldest-first order.
        /// </summary>
        public List<ServerResultData.LogFileInfo> FileList
        {
            get
            {
                List<FileSystemInfo> fileSystemInfoList = this.GetFileList();
                List<ServerResultData.LogFileInfo> logFileInfoList = new List<ServerResultData.LogFileInfo>();

                foreach (FileSystemInfo fileSystemInfo in fileSystemInfoList)
                {
                    logFileInfoList.Add(new ServerResultData.LogFileInfo()
                    {
                        Name = fileSystemInfo.Name,
                        LastUpdated = fileSystemInfo.LastWriteTime
                    });
                }
                return logFileInfoList;
            }
        }
        public List<FileSystemInfo> GetFileList()
        {
            DirectoryInfo di = new DirectoryInfo(this._dir);
            // Matches every file whose name starts with the base name, not only the numbered ones.
            FileSystemInfo[] fileSystemInfos = di.GetFiles(this._basename + "*." + this._extension);
            // Sorted oldest first by last write time, not by number.
            return fileSystemInfos.OrderBy(fi => fi.LastWriteTime).ToList();
        }

        public CloudAppLog(string dir, string basename, string extension, bool echoToConsole)
        {
            _debug = false;

            this.CloseStream();

            // On a new instance both fields are still null, so this branch always assigns them.
            // The base name is normalized so that "app", "app_" and "app__" all become "app_".
            if(dir != this._dir || (basename.TrimEnd(new char[] { '_' })+"_") != this._basename)
            {
                this._dir = dir;
                this._basename = basename.TrimEnd(new char[] { '_' }) + "_";
                this._extension = extension;
            }
            this._console = echoToConsole;

            // A failure to create the directory is ignored here. It shows up later as exceptions
            // inside WriteLine, which are caught and printed.
            try
            {
                Directory.CreateDirectory(this._dir);
            }
            catch
            {
            }
        }
        public void Dispose()
        {
            this.CloseStream();
        }

        public void CloseStream()
        {
            if(_debug)
            {
                Console.WriteLine("CloudAppLog._closeStream _stream == null " + (_stream != null));
            }
            if (this._stream != null)
            {
                if (_debug)
                {
                    Console.WriteLine("CloudAppLog._closeStream before _stream.Close");
                }
                // Flushing before Close makes buffered text reach the file. Setting the field to
                // null lets WriteLine and _openStream see that a new writer is needed.
                this._stream.Flush();
                this._stream.Close();
                if (_debug)
                {
                    Console.WriteLine("CloudAppLog._closeStream before _stream.Dispose");
                }
                this._stream.Dispose();
                this._stream = null;
            }
            if (_debug)
            {
                Console.WriteLine("CloudAppLog._closeStream exiting method");
            }
        }

        public string[] LogInfo(string fileName)
        {
            // Releases this instance's writer so the file is not held open by it while being read.
            // The next WriteLine reopens it.
            this.CloseStream();
            string[] strArray = new string[2];
            // fileName is relative to the log directory, like the names in FileList.
            fileName = Path.Combine(this._dir, fileName);
            strArray[0] = File.ReadAllText(fileName);
            // Slot 0 holds the whole text with NUL characters removed. Slot 1 holds the line count
            // as a decimal string, taken from a second read of the file.
            strArray[0] = strArray[0].Replace("\0", string.Empty);
            strArray[1] = File.ReadLines(fileName).Count<string>().ToString();
            return strArray;
        }

        public void WriteLine(string line)
        {
            // The lock covers opening, rollover and writing, so concurrent callers cannot
            // interleave lines or open two writers.
            lock (_lockObj)
            {
                if (this._console)
                {
                    Console.WriteLine(line);
                }

                // Errors from opening, measuring or writing are printed to the console and
                // swallowed, so a logging failure does not reach the caller.
                try
                {
                    if (_debug)
                    {
                        Console.WriteLine("CloudAppLog.WriteLine before Active");
                    }
                    if (this.Active)
                    {
                        if (_debug)
                        {
                            Console.WriteLine("CloudAppLog.WriteLine inside Active");
                        }
                        if (this._stream == null)
                        {
                            if (_debug)
                            {
                                Console.WriteLine("CloudAppLog.WriteLine _stream == null -- calling _openStream");
                            }
                            this._openStream(false);
                            if (_debug)
                            {
                                Console.WriteLine("CloudAppLog.WriteLine back from _openStream");
                            }
                        }
                        // Once the file on disk exceeds 10,000,000 bytes, _openStream(true) picks
                        // the next number, for example app_004.log after app_003.log, and swaps
                        // writers because the name differs. The check runs before the write, so a
                        // file can end slightly above the limit.
                        if (this._stream != null && new FileInfo(((FileStream)this._stream.BaseStream).Name).Length > 10000000L)
                        {
                            Console.WriteLine("CloudAppLog.WriteLine back from _openStream");
                            this._openStream(true);
                        }
                        if (this._stream != null)
                        {
                            // Each line is prefixed with the local time in sortable "s" format and
                            // two spaces.
                            string str = DateTime.Now.ToString("s") + "  " + line;
                            try
                            {
                                if (_debug)
                                {
                                    Console.WriteLine("CloudAppLog.WriteLine post flush");
                                }
                                this._stream.WriteLine(str);
                                // Flushing after every line keeps the file current for LogInfo and
                                // for the size check on the next call.
                                this._stream.Flush();
                                if (_debug)
                                {
                                    Console.WriteLine("CloudAppLog.WriteLine post flush");
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("CloudAppLog.WriteLine flush catch: " + ex.ToString());
                            }
                        }
                    }
                } catch (Exception ex)
                {
                    Console.WriteLine("CloudAppLog.WriteLine catch inside _lock (_lockObj): " + ex.ToString());
                }
            }
            if(_debug)
            {
                Console.WriteLine("CloudAppLog.WriteLine After _lock (_lockObj)");
            }
        }

        /// <summary>
        /// Finds the highest numeric suffix among basename_*.extension files. A suffix that is not a
        /// number counts as 0.
        /// </summary>
        private string getFileName(bool newFile)
        {
            // Starts at -1, so with no files both modes yield 000. With app_000 and app_003
            // present, newFile gives app_004 and otherwise app_003.
            int num = -1;
            // The search uses _extension, so numbering follows files of this log's extension.
            foreach (string file in Directory.GetFiles(this._dir, this._basename + "*." + this._extension, SearchOption.TopDirectoryOnly))
                num = Math.Max(num, Path.GetFileNameWithoutExtension(file).Substring(this._basename.Length).ToInt(0));
            if (newFile)
                ++num;
            else
                num = Math.Max(num, 0);
            // The {1:000} format pads to three digits. Numbers from 1000 on print with more
            // digits.
            return Path.Combine(this._dir, string.Format("{0}{1:000}." + this._extension, this._basename, num));
        }

        private void _openStream(bool newFile)
        {
            string fileName = this.getFileName(newFile);
            Console.WriteLine("CloudAppLog._openStream Before DriveInfo fileName = " + fileName);
            if (_debug)
            {
                Console.WriteLine("CloudAppLog._openStream fileName = " + fileName + " before _closeStream _stream IsNull: " + (_stream == null ? "true" : "false"));
            }
            new DriveInfo(Path.GetPathRoot(fileName));
            DirectoryInfo directoryInfo = new DirectoryInfo(this._dir);
            // Counts every file in the directory, not only this log's, so other files in the
            // folder count toward the limit.
            FileSystemInfo[] files = directoryInfo.GetFiles();
            int fileCount = files.Length;
            // Prunes only while more than 14 files exist. Files last written over 14 days ago are
            // deleted until 14 remain, so 20 files with 8 stale ones leave 14, two of them stale.
            // A failed delete is printed and does not lower the count.
            if (fileCount > 14)
            {
                foreach (FileSystemInfo fileSystemInfo in files)
                {
                    if (fileCount < 15)
                        break;
                    if ((DateTime.UtcNow - fileSystemInfo.LastWriteTimeUtc).TotalDays > 14.0)
                    {
                        try
                        {
                            fileSystemInfo.Delete();
                            --fileCount;
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("Log file delete exception:" + Environment.NewLine + ex.ToString());
                        }
                    }
                }
            }
            // The writer is replaced only when the chosen name differs, so asking for the file
            // that is already open keeps the same writer.
            if (this._stream == null || ((FileStream)this._stream.BaseStream).Name != fileName)
            {
                if (_debug && this._stream != null)
                {
                    Console.WriteLine("CloudAppLog._openStream before _closeStream BaseStream.Name = " + ((FileStream)this._stream.BaseStream).Name + " fileName = " + fileName);
                }
                this.CloseStream();
                if (_debug)
                {
                    Console.WriteLine("CloudAppLog._openStream after _closeStream _baseName = " + this._basename);
                }
                if (!this._basename.IsNullOrEmpty())
                {
                    // AppendText continues an existing file instead of truncating it. AutoFlush
                    // writes each WriteLine through at once.
                    this._stream = File.AppendText(fileName);
                    this._stream.AutoFlush = true;
                }
            }
            if (_debug)
            {
                Console.WriteLine("CloudAppLog._openStream before exiting method");
            }
        }
    }
}
