/*
 * Writes timestamped lines to a rolling series of numbered files in one folder, optionally echoing
 * each line to the console. WriteLine opens the file lazily only while Active is true, moves to
 * the next number once the current file passes 10,000,000 bytes, and holds one lock for the whole
 * write. getFileName derives the file number from names such as base_003.ext, and _openStream
 * prunes old files from the folder before opening. CloseStream releases the file; LogInfo calls it
 * before reading, and the next WriteLine reopens the stream.
 */
using static PRIRONOR.Cloud.Common.DB.ServerResultData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PRIRONOR.Cloud.Common.Logging
{
	public class CloudAppLog : IDisposable
	{
		private string _basename;
		private bool _debug = false;
		private bool _console;
		private string _dir;
		private string _extension;
		private StreamWriter _stream;

		public string Dir => _dir;
		public string BaseName => _basename;
		public string FileName => getFileName(false);
		public bool Active { get; set; }
		/// <summary>
		/// Ordered oldest first by last write time, as GetFileList returns.
		/// </summary>
		public List<LogFileInfo> FileList => GetFileList().Select(fi => new LogFileInfo { Name = fi.Name, LastUpdated = fi.LastWriteTime }).ToList();
		public List<FileSystemInfo> GetFileList()
		{
			DirectoryInfo directory = new DirectoryInfo(_dir);
			FileSystemInfo[] files = directory.GetFiles(_basename + "*." + _extension);
			return files.OrderBy(fi => fi.LastWriteTime).ToList();
		}
		private object _lockObj = new object();
		public CloudAppLog(string dir, string basename, string extension, bool echoToConsole)
		{
			// On a new instance _stream, _dir and _basename are all null, so nothing is closed and
			// the branch always runs; basename ends with exactly one underscore, so "app" and
			// "app__" both become "app_".
			CloseStream();
			if (dir != _dir || (basename.TrimEnd('_') + "_") != _basename)
			{
				_dir = dir;
				_basename = basename.TrimEnd('_') + "_";
				_extension = extension;
			}
			_console = echoToConsole;
			// Any failure to create the folder is ignored here and only shows up when a file is
			// later listed or opened.
			try { Directory.CreateDirectory(_dir); } catch { /* don't care if it exists or can't be created */ }
		}

		public void Dispose() => CloseStream();
		public void CloseStream()
		{
			if (_debug)
			{
				var streamIsNull = (_stream != null);
				Console.WriteLine($"CloudAppLog._closeStream _stream == null {streamIsNull}");
			}
			if (_stream != null)
			{
				if (_debug)
				{
					Console.WriteLine($"CloudAppLog._closeStream before _stream.Close");
				}
				_stream.Flush();
				_stream.Close();
				if (_debug)
				{
					Console.WriteLine($"CloudAppLog._closeStream before _stream.Dispose");
				}
				_stream.Dispose();
				_stream = null;
			}
			if (_debug)
			{
				Console.WriteLine($"CloudAppLog._closeStream exiting method");
			}
		}
		/// <summary>
		/// Returns the file's text with NUL characters removed and its line count as a string;
		/// fileName is taken relative to Dir and read errors reach the caller.
		/// </summary>
		public string[] LogInfo(string fileName)
		{
			CloseStream();
			var info = new string[2];
			fileName = Path.Combine(_dir, fileName);
			info[0] = File.ReadAllText(fileName);
			info[0] = info[0].Replace("\0", string.Empty);
			info[1] = File.ReadLines(fileName).Count().ToString();
			return info;
		}

		public void WriteLine(string line)
		{
			lock (_lockObj)
			{
				// The console echo runs even when Active is false.
				if (_console)
				{
					Console.WriteLine(line);
				}
				try
				{
					if (_debug)
					{
						Console.WriteLine($"CloudAppLog.WriteLine before Active");
					}
					if (Active)
					{
						if (_debug)
						{
							Console.WriteLine($"CloudAppLog.WriteLine inside Active");
						}
						if (_stream == null)
						{
							if (_debug)
							{
								Console.WriteLine($"CloudAppLog.WriteLine _stream == null -- calling _openStream");
							}
							_openStream(false);
							if (_debug)
							{
								Console.WriteLine($"CloudAppLog.WriteLine back from _openStream");
							}
						}
						// Size is read from disk through the underlying FileStream's name, which
						// is current because each line is flushed; once app_004 passes 10,000,000
						// bytes, _openStream(true) opens app_005.
						if (_stream != null && new FileInfo(((FileStream)_stream.BaseStream).Name).Length > 10 * 1000 * 1000)	// 10 meg
						{
							Console.WriteLine($"CloudAppLog.WriteLine back from _openStream");
							_openStream(true);
						}
						if (_stream != null)
						{
							// The "s" format gives a sortable UTC stamp, yyyy-MM-ddTHH:mm:ss,
							// followed by two spaces.
							string fullLine = DateTime.UtcNow.ToString("s") + "  " + line;
							try
							{
								if (_debug)
								{
									Console.WriteLine($"CloudAppLog.WriteLine post flush");
								}
								_stream.WriteLine(fullLine);
								_stream.Flush();
								if (_debug)
								{
									Console.WriteLine($"CloudAppLog.WriteLine post flush");
								}

							}
							catch (Exception ex)
							{
								Console.WriteLine($"CloudAppLog.WriteLine flush catch: " + ex.ToString());
							}
						}
					}
				}
				catch (Exception ex)
				{
					// Exceptions raised inside the lock are printed to the console, so a failed
					// log write does not reach the caller.
					Console.WriteLine($"CloudAppLog.WriteLine catch inside _lock (_lockObj): " + ex.ToString());
				}
			}
			if (_debug)
			{
				Console.WriteLine($"CloudAppLog.WriteLine After _lock (_lockObj)");
			}
		}
		/// <summary>
		/// Takes the highest number found after the base name, read with ToInt(0); with app_000 and
		/// app_002 present it returns app_002 for the current file or app_003 for a new one, and
		/// with no files ident stays -1, so both cases give app_000. The {1:000} format pads to
		/// three digits.
		/// </summary>
		private string getFileName(bool newFile)
		{
			var ident = -1;
			foreach (var pathName in Directory.GetFiles(_dir, _basename + "*." + _extension, SearchOption.TopDirectoryOnly))
			{
				var i = Path.GetFileNameWithoutExtension(pathName).Substring(_basename.Length).ToInt(0);
				ident = Math.Max(ident, i);
			}
			if (newFile)
			{
				ident += 1;
			}
			else
			{
				ident = Math.Max(ident, 0);
			}
			return Path.Combine(_dir, string.Format("{0}{1:000}." + _extension, _basename, ident));
		}
		private void _openStream(bool newFile)
		{
			var fileName = getFileName(newFile);
			Console.WriteLine($"CloudAppLog._openStream Before DriveInfo fileName = {fileName}");
			if (_debug)
			{
				var streamIsNull = (_stream == null);
				Console.WriteLine($"CloudAppLog._openStream fileName = {fileName} before _closeStream _stream IsNull: {(streamIsNull ? "true" : "false")}");
			}
			var drive = new DriveInfo(Path.GetPathRoot(fileName));
			var directory = new DirectoryInfo(_dir);
			var files = directory.GetFiles();
			var count = files.Length;
			// Pruning starts only when the folder holds more than 14 files of any kind, and it
			// deletes files older than 14 days until 14 remain; with 20 files, 8 of them old, it
			// deletes 6. The order of GetFiles decides which old files go.
			if (count > 14)
			{
				foreach (var file in files)
				{
					if (count < 15)
					{
						break;
					}
					if ((DateTime.UtcNow - file.LastWriteTimeUtc).TotalDays > 14.0)
					{
						try
						{
							file.Delete();
							--count;
						}
						catch (Exception ex)
						{
							Console.WriteLine($"Log file delete exception:{Environment.NewLine}{ex.ToString()}");
						}
					}
				}
			}

			// The file is reopened only when no stream exists or the chosen name differs;
			// AppendText continues an existing file rather than truncating it.
			if (_stream == null || ((FileStream)_stream.BaseStream).Name != fileName)
			{
				if (_debug)
				{
					if (_stream != null)
					{
						Console.WriteLine($"CloudAppLog._openStream before _closeStream BaseStream.Name = {((FileStream)_stream.BaseStream).Name} fileName = {fileName}");
					}
				}
				CloseStream();
				if (_debug)
				{
					Console.WriteLine($"CloudAppLog._openStream after _closeStream _baseName = {_basename}");
				}

				if (!_basename.IsNullOrEmpty())
				{
					_stream = File.AppendText(fileName);
					_stream.AutoFlush = true;
				}
			}
			if (_debug)
			{
				Console.WriteLine($"CloudAppLog._openStream before exiting method");
			}
		}
	}
}
