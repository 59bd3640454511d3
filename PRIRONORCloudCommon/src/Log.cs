/*
 * Collects log lines from anywhere in the process into an in-memory queue and writes them in
 * batches to a daily file in a configured folder. Add queues plain entries while logging is
 * active. The exception overload turns an exception into several queued entries, including any
 * HTTP error response and its Data pairs, and can email the same details. Setting Folder the first
 * time starts two timers: one writes the queue to the file for the current local date every
 * second, and the other prunes old files every twelve hours. The queue list is also the lock
 * shared by Add and the writer.
 */
using System;
using System.IO;
using System.Web;
using System.Timers;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Collections;

namespace PRIRONOR.Cloud.Common
{
    public static class Log
    {
        /// <summary>
        /// Entries wait here until the next write-timer tick, and the list is also the lock object.
        /// </summary>
        private static List<string> _queue=new List<string>();

        private static System.Timers.Timer _purgeTimer;
        private static System.Timers.Timer _writeTimer;

        // logging enabled or disabled
        private static bool _active = true;
        public static bool Active { get { return _active; } set { _active = value; } }

        // server log file folder
        private static string _folder = "";
        public static string Folder
        {
            get { return _folder; }
            set
            {
                // Only the first assignment made while the folder is empty takes effect and starts
                // the timers. Later non-empty values are ignored, so the folder cannot be changed
                // once it is set.
                if (_folder == "")
                {
                    _folder = value;
                    // A blank line and then a start line mark where a run begins in the shared
                    // daily file.
                    Add("");
                    Add(DateTime.Now.ToString("yyyy-MM-dd HH':'mm':'ss") + " - Log started");

                    // 43,200,000 ms. AutoReset makes both timers repeat, and their handlers run on
                    // thread-pool threads, at the same time as callers of Add.
                    _purgeTimer = new System.Timers.Timer(1000 * 3600 * 12);  // 12 hours
                    _purgeTimer.Elapsed += purgeFiles;
                    _purgeTimer.AutoReset = true;
                    _purgeTimer.Enabled = true;

                    _writeTimer = new System.Timers.Timer(1000);    // 1 sec
                    _writeTimer.Elapsed += writeQueueToFile;
                    _writeTimer.AutoReset = true;
                    _writeTimer.Enabled = true;
                }
            }
        }

        // for this server
        private static string _serverName = "";
        public static string ServerName { get { return _serverName; } set { _serverName = value; } }

        // email exceptions or not
        private static bool _emailExceptions = true;
        public static bool EmailExceptions { get { return _emailExceptions; } set { _emailExceptions = value; } }

        // email reipients for exceptions
        private static string[] _exceptionRecipients = null;
        public static string[] ExceptionRecipients { get { return _exceptionRecipients; } set { _exceptionRecipients = value; } }

        private static SmtpSender _smtpSender = null;
        public static SmtpSender SmtpSender { get { return _smtpSender; } set { _smtpSender = value; } }

        // assign the settings that sweep up all the individual settings.
        public static void AssignSettings(bool active, string folder, string serverName, bool emailExceptions, string[] exceptionRecipients, SmtpSender smtpSender)
        {
            // Folder is set before Active, so the start lines are queued even when active is
            // false.
            Log.Folder = folder;
            Log.Active = active;
            Log.ServerName = serverName;
            Log.EmailExceptions = emailExceptions;
            Log.ExceptionRecipients = exceptionRecipients;
            Log.SmtpSender = smtpSender;
        }

        // purge files older than 14 days
        private static void purgeFiles(object source, ElapsedEventArgs eea)
        {
            // Follows the same rule as the per-log pruning: it counts all files in the folder and,
            // while more than 14 remain, deletes those last written over 14 days ago until 14 are
            // left.
            if (_folder != null)
            {
                new DriveInfo(Path.GetPathRoot(_folder));
                DirectoryInfo directoryInfo = new DirectoryInfo(_folder);
                FileSystemInfo[] files = directoryInfo.GetFiles();
                int fileCount = files.Length;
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
            }
        }

        // write queued entries to a daily log file
        private static void writeQueueToFile(object source, ElapsedEventArgs e)
        {
            if (_folder != null)
            {
                if (_queue.Count > 0)
                {
                    // Writing while holding the queue lock blocks Add until the write finishes.
                    // Clearing under the same lock ensures that no entry added meanwhile is lost
                    // or written twice.
                    lock (_queue)
                    {
                        // The name comes from the local date at write time, so entries queued just
                        // before midnight can land in the next day's file.
                        StreamWriter streamWriter = File.AppendText(Path.Combine(_folder, DateTime.Now.ToString("yyyy-MM-dd") + ".log"));
                        for (int index = 0; index < _queue.Count; ++index)
                            streamWriter.WriteLine(_queue[index]);
                        _queue.Clear();
                        streamWriter.Flush();
                        streamWriter.Close();
                    }
                }
            }
        }

        // add log entries
        public static void Add(params string[] entries)
        {
            // Nothing is queued while Active is false.
            if (_active && _folder != null)
            {

                // All entries from one call are added under one lock, so they stay together in the
                // file while other threads log. Entries added before Folder is set stay queued
                // until the write timer starts.
                lock (_queue)
                {
                    for (int i = 0; i < entries.Length; i++)
                    {
                        _queue.Add(entries[i]);
                    }
                }
            }
            

        }

        // add exception entry
        public static void Add(string methodInfo, Exception ex, string[] webResponseData=null)
        {
            if (methodInfo == null)
                methodInfo = "";
            DateTime now = DateTime.Now;
            // subj starts as the exception type. For a WebException with a response it gains the
            // status code and body on new lines. The email subject is message, not subj.
            string subj = "Exception " + ex.GetType().ToString();
            string message = subj + " at " + System.DateTime.Now.ToString() + " " + methodInfo;
            Log.Add(now.ToString("s"));
            Log.Add(subj);
            Log.Add(methodInfo);

            if(ex is WebException && ((WebException)ex).Response != null)
            {
                // The response and its stream are disposed once the body is read, so later steps
                // use only the copies in webResponseData. Any array passed in is replaced: [0]
                // holds the status code, and [1] and [2] hold the response body.
                using (HttpWebResponse errorResponse = (HttpWebResponse)((WebException)ex).Response)
                {
                    using (StreamReader reader = new StreamReader(errorResponse.GetResponseStream()))
                    {
                        webResponseData = new string[3];
                        string detail = reader.ReadToEnd();
                        bool skipDetail = false;
                        try
                        {
                            // If reading StatusCode throws, [0] stays null and the remaining steps
                            // still run.
                            webResponseData[0] = errorResponse.StatusCode.ToString();
                            subj += Environment.NewLine + "HttpStatusCode = " + errorResponse.StatusCode.ToString();
                        }
                        catch(Exception)
                        {
                            skipDetail = true;
                        }
                        if (reader == null)
                        {
                            if (skipDetail)
                            {
                                webResponseData[1] = errorResponse.StatusDescription;
                                subj += Environment.NewLine + "HttpStatusDescription = " + errorResponse.StatusDescription;
                            }
                        }
                        else
                        {
                            webResponseData[1] = detail;
                            subj += Environment.NewLine + "HttpStatusDescription = " + detail;
                        }
                        webResponseData[2] = detail;
                    }
                }
            }

            Exception messageException = ex;
            // Moves down InnerException while the message only points to an inner exception, to
            // find the first message with content. If the chain runs out, the outer message is
            // used instead. A wrapper that says to see the inner exception, holding an
            // IOException, yields the IOException's message.
            for (; messageException != null && messageException.Message.Contains("inner exception for details"); messageException = messageException.InnerException) {}
            string exMsg = messageException == null ? ex.Message : messageException.Message;

            // body gathers the same details as the log entries and becomes the email text.
            string body = methodInfo;

            if (!string.IsNullOrEmpty(exMsg))

            {
                body += Environment.NewLine + exMsg;
                // The message and the stack trace are each logged as one entry joined with " | ",
                // while body keeps their original line breaks.
                Log.Add("msg[" + exMsg.ToSingleLineString(" | ") + "]");
            }
                if (!string.IsNullOrEmpty(ex.StackTrace))
            {
                Log.Add("   trace[" + ex.StackTrace.ToSingleLineString(" | ") + "]");
                body += Environment.NewLine + ex.StackTrace;
            }
            if (ex is WebException)
            {
                if (((WebException)ex).Response == null)
                {
                    subj = "WebException.Response=null";
                    Log.Add(subj);
                    body += Environment.NewLine + subj;
                }
                else
                {
                    string statusCode = webResponseData[0];
                    string statusDesc = webResponseData[1];
                    // subj still holds the type and status lines, so this entry carries all of
                    // them with the status code appended directly.
                    subj += "Status Code=" + statusCode;
                    Log.Add(subj);
                    body += Environment.NewLine + subj;
                    subj = "Status Description=" + statusDesc;
                    Log.Add(subj);
                    body += Environment.NewLine + subj;

                    subj = "Error Data=" + webResponseData[2];
                    Log.Add(subj);
                    body += Environment.NewLine + subj;
                }
            }
            // Each Data pair is logged and mailed on its own line, indented by five tabs. A null
            // value prints as nothing after '='.
            foreach(DictionaryEntry entry in ex.Data)
            {
                string msg = Environment.NewLine + "\t\t\t\t\t" + entry.Key.ToString() + "=" + (entry.Value==null ? null : entry.Value.ToString());
                Log.Add(msg);
                body += msg;
            }
            // ThreadAbortException is logged but never emailed.
            if (_emailExceptions && !(ex is ThreadAbortException))
                Log.Email(message, body);
        }

        public static void Email(string subject, params string[] body)
        {
            if (_exceptionRecipients != null && _smtpSender != null)
            {
                // Sends once per recipient, with ServerName and a space before the subject and the
                // body parts joined by newlines. The out result is discarded, so failures reported
                // through it are ignored.
                for (int recipientIndex = 0; recipientIndex < _exceptionRecipients.Length; ++recipientIndex)
                    _smtpSender.Send(_exceptionRecipients[recipientIndex], ServerName + " " + subject, string.Join(Environment.NewLine, body), out _);
            }
        }
    }
}
