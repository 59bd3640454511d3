/*
 * Queues log lines in memory and appends them once a second to a daily file named "<FileName>
 * yyyy-MM-dd.log" in Folder, while a second timer prunes the folder every 12 hours. The first
 * non-empty Folder assignment starts both timers, so lines added earlier stay queued until the
 * first tick after that. Add(string, Exception) turns an exception, its inner messages, stack
 * trace, Data entries and any web response body into log lines, and optionally into one email sent
 * through SmtpSender. Logs holds two shared instances.
 */
using PRIRONOR.Cloud.Common.DB;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Timers;

namespace PRIRONOR.Cloud.Common.Logging
{
	public class Log
	{
		private List<string> _queue = new List<string>();
		private bool _active = true;
		private string _fileName = "";
		private string _folder = "";
		private string _serverName = "";
		private bool _emailExceptions = true;
		private string[] _exceptionRecipients;
		private SmtpSender _smtpSender;
		private System.Timers.Timer _purgeTimer;
		private System.Timers.Timer _writeTimer;
		public bool Active
		{
			set { _active = value; }
			get { return _active; }
		}
		public string FileName
		{
			set { _fileName = value; }
			get { return _fileName; }
		}
		public string Folder
		{
			set
			{
				// Only the first assignment while the folder is still empty takes effect, so later
				// values are ignored and the folder cannot be changed afterwards.
				if (_folder == "")
				{
					_folder = value;
					Add("");
					Add(DateTime.UtcNow.ToString("yyyy-MM-dd HH':'mm':'ss") + " - Log started");
					//write this first line to the log, then allow normal writing
					_purgeTimer = new System.Timers.Timer(TimeSpan.FromHours(12).TotalMilliseconds); //run the purge every 12 hours
					_purgeTimer.Elapsed += purgeFiles;
					_purgeTimer.AutoReset = true;
					_purgeTimer.Enabled = true;
					_writeTimer = new System.Timers.Timer(TimeSpan.FromSeconds(1).TotalMilliseconds);//write to the file once per second
					_writeTimer.Elapsed += writeQueueToFile;
					_writeTimer.AutoReset = true;
					_writeTimer.Enabled = true;
				}
			}
			get { return _folder; }
		}
		public string ServerName
		{
			set { _serverName = value; }
			get { return _serverName; }
		}
		public bool EmailExceptions
		{
			set { _emailExceptions = value; }
			get { return _emailExceptions; }
		}
		public string[] ExceptionRecipients
		{
			set { _exceptionRecipients = value; }
			get { return _exceptionRecipients; }
		}
		public SmtpSender SmtpSender
		{
			set { _smtpSender = value; }
			get { return _smtpSender; }
		}
		/// <summary>
		/// Active is set before Folder so that the "Log started" lines queued by the Folder setter
		/// obey the flag; FileName is set after Folder, but still before the first write, which
		/// comes a second later.
		/// </summary>
		public void AssignSettings(bool active, string folder, string fileName, string serverName, bool emailExceptions, string[] exceptionRecipients, SmtpSender smtpSender)
		{
			Active = active;
			Folder = folder;
			FileName = fileName;
			ServerName = serverName;
			EmailExceptions = emailExceptions;
			ExceptionRecipients = exceptionRecipients;
			SmtpSender = smtpSender;
		}
		public Log()
		{
		}
		private void purgeFiles(object source, ElapsedEventArgs eea)
		{
			if (_folder != null)
			{
				var drive = new DriveInfo(Path.GetPathRoot(_folder));
				var directory = new DirectoryInfo(_folder);
				var files = directory.GetFiles();
				var count = files.Length;
				// Deletes files older than 14 days only while the folder holds more than 14 files,
				// stopping once 14 remain; for example, 20 files with 8 old ones lose 6.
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
								//dunno what else to do here, all we know is that it failed
								Console.WriteLine($"Log file delete exception:{Environment.NewLine}{ex.ToString()}");
							}
						}
					}
				}

			}
		}
		private void writeQueueToFile(object source, ElapsedEventArgs e)
		{
			// The timer runs on a thread-pool thread, so it locks the same list that Add locks.
			// The date in the name is taken at write time, so lines queued before UTC midnight but
			// written after it go into the new day's file.
			if (_folder != null && _queue.Count > 0)
			{
				lock (_queue)
				{
					var w = File.AppendText(Path.Combine(_folder, _fileName + " " + DateTime.UtcNow.ToString("yyyy-MM-dd") + ".log"));
					for (int i = 0; i < _queue.Count; i++)
					{
						w.WriteLine(_queue[i]);
					}
					_queue.Clear();
					w.Flush();
					w.Close();
				}
			}
		}
		public void Add(params string[] entries)
		{
			// Entries are dropped while the log is inactive, and a null array is ignored.
			if (_active && _folder != null && entries != null)
			{
				lock (_queue)
				{
					for (int i = 0; i < entries.Length; i++)
					{
						_queue.Add(entries[i]);
					}
				}
			}
		}
		public void Add(string methodInfo, Exception exception, params string[] entries)
		{
			// The caller's extra entries are queued before the exception lines.
			Add(entries);
			Add(methodInfo, exception);
		}
		public void Add(string methodInfo, Exception exception)
		{
			if (methodInfo == null)
				methodInfo = "";
			var now = DateTime.UtcNow;
			var exType = "Exception " + exception.GetType().ToString();
			var trace = exType + " at " + DateTime.UtcNow.ToString() + " " + methodInfo;
			string[] wre = null;
			Add(now.ToString("s"));
			Add(exType);
			Add(methodInfo);
			// Check for special case of WebException with Response data to be captured
			if (exception is WebException webEx && webEx.Response != null)
			{
				using (var response = (HttpWebResponse)webEx.Response)
				{
					using (var reader = new StreamReader(response.GetResponseStream()))
					{
						wre = new string[3];
						var responseTextValue = reader.ReadToEnd();
						var readerIsNull = false;
						try
						{
							wre[0] = response.StatusCode.ToString();
							exType = exType + $"{Environment.NewLine}HttpStatusCode = {response.StatusCode.ToString()}";
						}
						catch (Exception)
						{
							readerIsNull = true;
						}
						if (reader == null)
						{
							if (readerIsNull)
							{
								wre[1] = response.StatusDescription;
								exType = exType + $"{Environment.NewLine}HttpStatusDescription = {response.StatusDescription}";
							}
						}
						else
						{
							wre[1] = responseTextValue;
							exType = exType + $"{Environment.NewLine}HttpStatusDescription = {responseTextValue}";
						}
						wre[2] = responseTextValue;
					}
				}
			}
			// Finished dealing with captured response
			var inner = exception;
			// Messages along the InnerException chain are joined with CRLF, so an outer "A"
			// wrapping "B" gives "A\r\nB"; that text goes into the email unchanged and into the
			// log through ToSingleLineString.
			var message = inner.Message;
			while (inner.InnerException != null)
			{
				inner = inner.InnerException;
				message = message + "\r\n" + inner.Message;
			}
			var email = methodInfo;
			if (!string.IsNullOrEmpty(message))
			{
				email = email + Environment.NewLine + message;
				Add("msg[" + message.ToSingleLineString(" | ") + "]");
			}
			if (!string.IsNullOrEmpty(exception.StackTrace))
			{
				Add("   trace[" + exception.StackTrace.ToSingleLineString(" | ") + "]");
				email = email + Environment.NewLine + exception.StackTrace;
			}
			if (exception is WebException)
			{
				if (((WebException)exception).Response == null)
				{
					exType = "WebException.Response=null";
					Add(exType);
					email = email + Environment.NewLine + exType;
				}
				else
				{
					var statusCode = wre[0];
					var statusDescription = wre[1];
					// exType still holds the type name and the status lines built above, so this
					// log line repeats them ahead of "Status Code=".
					exType = exType + "Status Code=" + statusCode;
					Add(exType);
					email = email + Environment.NewLine + exType;
					exType = "Status Description=" + statusDescription;
					Add(exType);
					email = email + Environment.NewLine + exType;
					exType = "Error Data=" + wre[2];
					Add(exType);
					email = email + Environment.NewLine + exType;
				}
			}
			foreach (DictionaryEntry entry in exception.Data)
			{
				// Each Data entry starts on its own line, indented by five tabs, in both the log
				// and the email.
				var entstr = $"{Environment.NewLine}\t\t\t\t\t" + entry.Key.ToString() + "=" + entry.Value;
				Add(entstr);
				email += entstr;
			}
			// ThreadAbortException and SmtpException are not emailed, so a mail failure passed in
			// here does not cause another send attempt.
			if (_emailExceptions && !(exception is ThreadAbortException) && !(exception is SmtpException))
			{
				Email(trace, email);
			}
		}
		/// <summary>
		/// Does nothing unless both recipients and a sender are set; each recipient gets a separate
		/// message whose subject is prefixed with the server name, and the out exception from Send
		/// is not examined.
		/// </summary>
		public void Email(string subject, params string[] body)
		{
			if (_exceptionRecipients == null || _smtpSender == null)
			{
				return;
			}
			for (int i = 0; i < _exceptionRecipients.Length; ++i)
			{
				Exception ex = null;
				_smtpSender.Send(_exceptionRecipients[i], _serverName + " " + subject, string.Join(Environment.NewLine, body), out ex);
			}
		}
	}
	/// <summary>
	/// Shared instances that write nothing to disk until their Folder is set, for example through
	/// AssignSettings.
	/// </summary>
	public static class Logs
	{
		public static Log WebGeneral = new Log();
		public static Log WebTraffic = new Log();
	}
}
