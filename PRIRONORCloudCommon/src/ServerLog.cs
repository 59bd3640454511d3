/*
 * Buffers the log lines of one server request and hands them to the shared Log queue as one block:
 * a timestamp line, a header describing the request, the indented entries and an optional result
 * line. The request constructor builds the header from the URL path, the caller's identity, IP and
 * user agent, records the URL as an entry and flushes at once. Later Append calls buffer entries,
 * and Flush writes and clears them. An entry appended with alwaysLog switches an inactive log on
 * until the next Flush, which restores the activity given at construction.
 */
using System;
using System.Collections.Generic;
using System.Web;
using PRIRONOR.Cloud.Common.DB;
using System.Linq;

namespace PRIRONOR.Cloud.Common
{
    public class ServerLog
    {
        /// <summary>
        /// The current activity. _append can raise it and Flush resets it.
        /// </summary>
        public volatile bool _active;
        /// <summary>
        /// The activity chosen at construction, restored after each Flush.
        /// </summary>
        public volatile bool _originalActive;
        public string Client;
        public string Fcn;
        public int AccountId;
        public int UserId;
        public string UserEmail;
        public bool LogExceptionsOnly;

        private bool _emailExceptions;
        private string[] _exceptionRecipients;
        private string _url;
        private string _header;
        private string _rqProps;
        private string _result;
        private List<LogEnt> _ents;
        private DateTime _ts;
        private string _serverName; //local server name
        private SmtpSender _smtp;

        /// <summary>
        /// Leaves the entry list null. Only the request constructor and Clone create it.
        /// </summary>
        public ServerLog()
        {
            _url = null;
            _ents = null;
            _ts = DateTime.Now;
            _header = null;
            _result = null;
            _active = false;
            this.Client = "??";
            this.Fcn = "??";
            this.AccountId = 0;
        }

        public ServerLog(HttpRequest rq, HttpContext httpContext, ServerLog.QueryParamSource qps, string serverName, bool emailExceptions, SmtpSender smtp, string[] exceptionRecipients, bool active) : this()
        {
            _active = active;
            _originalActive = _active;
            _url = rq.RawUrl;
            _ents = new List<LogEnt>();
            _serverName = serverName;
            _emailExceptions = emailExceptions;
            _smtp = smtp;
            _exceptionRecipients = exceptionRecipients;
            _header = _url;
            // The header starts as the URL path with the query string cut off.
            int index = _header.IndexOf('?');
            if (index >= 0)
                _header = _header.Substring(0, index);

            if (qps != null)
            {
                this.Fcn = qps.SafeValue(ApiDefs.Keys.fcn);
                try
                {
                    // The parsed value is not kept. An unknown function name throws here and skips
                    // the user-auth step, which leaves AccountId and UserId at 0 and UserEmail
                    // null.
                    ApiDefs.Fcns fcns = (ApiDefs.Fcns)Enum.Parse(typeof(ApiDefs.Fcns), this.Fcn);
                    UserAuth.Fields fields;
                    if (UserAuth.Parse(qps.SafeValue(ApiDefs.Keys.userauth), out fields))
                    {
                        this.AccountId = fields.AcctId.Value;
                        this.UserId = fields.UserId.Value;
                        this.UserEmail = fields.Email;
                    }
                }
                catch { }

                _header = _header + " AcctId(" + AccountId.ToString() + ") UserId(" + UserId.ToString() + ") Email(" + UserEmail + ") IP(" + HttpHelpers.GetUserIP(rq) + ") UserAgent(" + rq.UserAgent + ") URL(" + _url.Split('?')[0] + ")";

                if (!string.IsNullOrEmpty(qps.ToString()))
                    _header = _header + Environment.NewLine + qps.ToString();
                _rqProps = Environment.NewLine + "\t\t\t\t\tRequest:" + Environment.NewLine + VelleNix.Extensions.PropertyList(rq, 6);
                // Records the URL without its query and flushes at once. When active is false the
                // entry is dropped and nothing is written, because _append keeps entries only when
                // the log is active or alwaysLog is set.
                Append(httpContext.Request.Url.GetLeftPart(UriPartial.Path), active);
                Finish();
            }
        }

        public ServerLog Clone()
        {
            // The copy keeps the URL, timestamp, activity, Client and Fcn, with an empty entry
            // list. Header, result, ids and _originalActive are not copied, so the clone's first
            // Flush makes it inactive.
            ServerLog serverLog = new ServerLog()
            {
                _url = this._url,
                _ents = new List<LogEnt>(),
                _ts = this._ts,
            };
            serverLog._active = _active;
            serverLog.Client = this.Client;
            serverLog.Fcn = this.Fcn;
            return serverLog;
        }

        public class QueryParamSource
        {
            private IParamSource _ps;
            private string[] _skips;

            public QueryParamSource(IParamSource ps, string[] skips)
            {
                this._ps = ps;
                this._skips = skips;
            }

            /// <summary>
            /// Returns an empty string when no source is wrapped.
            /// </summary>
            public string SafeValue(ApiDefs.Keys key)
            {
                if (this._ps != null)
                    return this._ps.SafeValue(key);
                return "";
            }

            public override string ToString()
            {
                string text = "";
                string[] allKeys = this._ps.AllKeys;
                Array.Sort<string>(allKeys, new Comparison<string>(QueryParamSource._compareKeys));
                foreach (string key in allKeys)
                {
                    // Skipped keys show "..." instead of their value. Each pair is written as
                    // {key=value} followed by a space.
                    string value = this._skips.Contains(key) ? "..." : this._ps.SafeValue(key);
                    text = text + "{" + key + "=" + value + "} ";
                }
                return text;
            }

            /// <summary>
            /// Keys containing "xml" in any case sort last, fcn comes first, then keys containing
            /// "serial", then the rest by CompareTo. For example b, serialNo, fcn, dataXml, a sorts
            /// to fcn, serialNo, a, b, dataXml.
            /// </summary>
            private static int _compareKeys(string s1, string s2)
            {
                if (s1.ToLower().Contains("xml"))
                    return 1;
                if (s2.ToLower().Contains("xml"))
                    return -1;
                if (s1 == ApiDefs.Keys.fcn.ToString())
                    return -1;
                if (s2 == ApiDefs.Keys.fcn.ToString())
                    return 1;
                if (s1.ToLower().IndexOf("serial") >= 0)
                    return -1;
                if (s2.ToLower().IndexOf("serial") >= 0)
                    return 1;
                return s1.CompareTo(s2);
            }
        }

        private class LogEnt
        {
            public const string INDENT_STR = "   ";
            private DateTime _ts;

            public string Line { get; private set; }

            public LogEnt(string line)
            {
                this.Line = line;
                this._ts = DateTime.Now;
            }

            public static string StartLine(DateTime ts)
            {
                return ts.ToString("s") + "  ";
            }
        }

        public void SetResult(CloudResult cr, long ms)
        {
            // A result whose member has value 3, after 42 ms, gives "=> Name (3) - 42ms", where
            // Name is the member's name.
            _result = "=> " + cr.ToString() + " (" + ((int)cr).ToString() + ") - " + ms.ToString() + "ms";
        }

        public void Append(string line, bool alwaysLog = true)
        {
            // The line is trimmed, and _append then drops it if nothing is left.
            this._append(line.Trim(), alwaysLog);
        }

        public void Append(int indent, string line)
        {
            string prefix = "";
            // Adds three spaces per level, so indent 2 gives six. The line itself is not trimmed.
            for (int index = 0; index < indent; ++index)
                prefix += "   ";
            this._append(prefix + line, true);
        }

        public void Append(Exception ex, string[] webResponseData=null)
        {
            // Exceptions skip the buffer and go straight to Log with Fcn as the method info. They
            // are queued, and possibly emailed, before any buffered lines are flushed.
            Log.Add(this.Fcn, ex, webResponseData);
        }

        public void Flush()
        {
            lock (_ents)
            {
                if (_active)
                {
                    // A header alone is enough to write a block, so a log built by the request
                    // constructor writes its header on every flush while active, even with no
                    // entries.
                    if ((_ents != null && _ents.Count > 0 || (_header != null || _result != null)))
                    {
                        // Reset first, so a log raised by alwaysLog drops back to its constructed
                        // activity after this block.
                        _active = _originalActive;
                        List<string> stringList = new List<string>();
                        stringList.Add("\r\n" + LogEnt.StartLine(_ts));
                        string entryIndent = "\t";
                        if (_header != null)
                            stringList.Add(_header);
                        for (int index = 0; index < _ents.Count; ++index)
                            stringList.Add(entryIndent + _ents[index].Line);
                        if (_result != null)
                            stringList.Add(_result);
                        // A single Add call keeps the block together in the shared log.
                        Log.Add(stringList.ToArray());
                        _ents.Clear();
                        // The next block's timestamp starts from this flush.
                        _ts = DateTime.Now;
                    }
                }
            }
        }

        public void Finish()
        {
            this.Flush();
        }

        public void _append(string line, bool alwaysLog=true)
        {
            lock (_ents)
            {
                // alwaysLog switches an inactive log on, so the entry is kept and the next Flush
                // writes it. For example, a log constructed inactive keeps "x" from Append("x"),
                // and Flush writes it and makes the log inactive again. With alwaysLog false, an
                // entry is kept only if the log is already active.
                if (!_active && alwaysLog)
                    _active = true;
                if ((_active || alwaysLog) && _ents != null && line.Length > 0)
                    _ents.Add(new LogEnt(line));
            }
        }
    }
}
