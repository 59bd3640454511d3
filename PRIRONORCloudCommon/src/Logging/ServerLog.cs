/*
 * Collects the log lines for one web request and writes them as a single block through Log.Add, by
 * default to Logs.WebGeneral. The request constructor builds a header from the URL path and from
 * the account, user, email and IP decoded from the userauth parameter, followed by the sorted
 * query parameters; it then appends the absolute URL and flushes. Append calls add entries under a
 * lock on the entry list. Flush emits the start time, the header, tab-indented entries and the
 * result, then clears the entries. The _active flag decides whether optional lines are kept.
 */
using VelleNix;
using PRIRONOR.Cloud.Common.DB;
using static PRIRONOR.Cloud.Common.DB.ApiDefs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace PRIRONOR.Cloud.Common.Logging
{
	public class ServerLog
	{
		public class QueryParamSource
		{
			private IParamSource _ps;
			private string[] _skips;
			public QueryParamSource(IParamSource ps, string[] skips)
			{
				_ps = ps;
				_skips = skips;
			}
			public string SafeValue(Keys key)
			{
				return _ps != null ? _ps.SafeValue(key) : "";
			}
			/// <summary>
			/// Sorts the keys with _compareKeys and prints each as {key=value} followed by a space,
			/// showing "..." in place of the values of skipped keys.
			/// </summary>
			public override string ToString()
			{
				var r = "";
				var keys = _ps.AllKeys;
				Array.Sort(keys, _compareKeys);
				foreach (var key in keys)
				{
					var suppress = _skips.Contains(key);
					var val = suppress ? "..." : _ps.SafeValue(key);
					r += $"{{{key}={val}}} ";
				}
				return r;
			}

			/// <summary>
			/// Orders keys with fcn first, then keys containing "serial", then the rest by
			/// CompareTo, and keys containing "xml" last, so the long XML values end the line.
			/// </summary>
			private static int _compareKeys(string s1, string s2)
			{
				if (s1 == null || s2 == null)
				{
					return -1;
				}
				if (s1.ToLower().Contains("xml"))
				{
					return 1;
				}
				if (s2.ToLower().Contains("xml"))
				{
					return -1;
				}
				if (s1 == Keys.fcn.ToString())
				{
					return -1;
				}
				if (s2 == Keys.fcn.ToString())
				{
					return 1;
				}
				if (s1.ToLower().IndexOf("serial") >= 0)
				{
					return -1;
				}
				if (s2.ToLower().IndexOf("serial") >= 0)
				{
					return 1;
				}
				return s1.CompareTo(s2);
			}
		}
		private class LogEnt
		{
			public const string INDENT_STR = "   ";
			public string Line { get; private set; }
			private DateTime _ts;
			public LogEnt(string line)
			{
				Line = line;
				_ts = DateTime.UtcNow;
			}
			/// <summary>
			/// The "s" format followed by two spaces, the same prefix CloudAppLog uses.
			/// </summary>
			public static string StartLine(DateTime ts)
			{
				return ts.ToString("s") + "  ";
			}
		}
		private Log _log;
		private string _url;
		private string _header;
		private string _rqProps;
		private string _result;
		private List<LogEnt> _ents;
		private DateTime _ts;
		private string _serverName;
		private SmtpSender _smtp;
		/// <summary>
		/// Defaults to false; optional lines are stored only while it is true, and any line
		/// appended with alwaysLog switches it on.
		/// </summary>
		public volatile bool _active;
		public volatile bool _originalActive;
		public string Client;
		public string Fcn;
		public int AccountId;
		public int UserId;
		public string UserEmail;
		public bool LogExceptionsOnly;
		public ServerLog()
		{
			_url = null;
			_ents = null;
			_ts = DateTime.UtcNow;
			_header = null;
			_result = null;
			Client = "??";
			Fcn = "??";
			AccountId = 0;
			_log = Logs.WebGeneral;
		}
		public ServerLog(HttpRequest rq, HttpContext httpContext, QueryParamSource qps) : this()
		{
			// this() never sets _active, so false is captured here, and each Flush resets _active
			// to that value.
			_originalActive = _active;
			_url = rq.RawUrl;
			_ents = new List<LogEnt>();
			_header = _url;
			// Drops the query string, so "/api/x?fcn=Login" becomes "/api/x".
			var qpos = _header.IndexOf('?');
			if (qpos >= 0)
				_header = _header.Substring(0, qpos);
			if (qps != null)
			{
				Fcn = qps.SafeValue(Keys.fcn);
				try
				{
					// If fcn is not a Fcns name, Enum.Parse throws before userauth is decoded; the
					// catch also absorbs failures inside UserAuth.Parse, and the request is then
					// logged without account details.
					_ = (Fcns)Enum.Parse(typeof(Fcns), Fcn);
					if (UserAuth.Parse(qps.SafeValue(Keys.userauth), out UserAuth.Fields fields))
					{
						var aid = fields.AcctId.Value.ToString();  // not used
						AccountId = fields.AcctId.Value;
						UserId = fields.UserId.Value;
						UserEmail = fields.Email;
					}
				}
				catch
				{
				}
				if (AccountId > 0)
				{
					_header = _header + " AcctId(" + AccountId.ToString() + ") UserId(" + UserId.ToString() + ") Email(" + UserEmail + ") UserAgent(" + rq.UserAgent + ")";
				}
				_header = _header + " IP(" + HttpHelpers.GetUserIP(rq) + ") URL(" + _url + ")";
				if (qps != null && !string.IsNullOrEmpty(qps.ToString()))
				{
					_header = _header + Environment.NewLine + qps.ToString();
				}
				_rqProps = $"{Environment.NewLine}\t\t\t\t\tRequest:{Environment.NewLine}" + rq.PropertyList(6);
				// The URL line is stored only when WebGeneral is active, because that flag is
				// passed as alwaysLog.
				Append(httpContext.Request.Url.AbsoluteUri, _log.Active);
				Finish();
			}
		}
		public ServerLog Clone()
		{
			// Copies the URL, start time, active flag, Client and Fcn into a fresh empty entry
			// list; the header, result, account fields and _originalActive are not copied.
			var sl = new ServerLog
			{
				_url = _url,
				_ents = new List<LogEnt>(),
				_ts = _ts
			};
			sl._active = _active;
			sl.Client = Client;
			sl.Fcn = Fcn;
			return sl;
		}
		public void SetResult(CloudResult cr, long ms)
		{
			_result = "=> " + cr.ToString() + " (" + ((int)cr).ToString() + ") - " + ms.ToString() + "ms";
		}
		public void Append(string line, bool alwaysLog = true) => _append(line, alwaysLog);
		/// <summary>
		/// Each indent level adds three spaces, so an indent of 2 prefixes six spaces.
		/// </summary>
		public void Append(int indent, string line)
		{
			var indentstr = "";
			for (var i = 0; i < indent; ++i)
				indentstr += LogEnt.INDENT_STR;
			_append(indentstr + line, alwaysLog: true);
		}
		public void Append(List<string> lines, bool alwaysLog = true)
		{
			for (var i = 0; i < lines.Count; ++i)
				_append(lines[i], alwaysLog);
		}
		/// <summary>
		/// Exceptions go straight to the Log instead of the buffered entries, with Fcn as the
		/// method label and webResponseData queued as extra lines.
		/// </summary>
		public void Append(Exception ex, string[] webResponseData = null)
		{
			_log.Add(Fcn, ex, webResponseData);
		}
		public void Flush()
		{
			lock (_ents)
			{
				// Writes only when active and something is buffered; the header and result are
				// kept, so a later Flush repeats them with that call's entries, while the entries
				// are cleared and the start time is reset.
				if (_active && ((_ents != null && _ents.Count > 0) || _header != null || _result != null))
				{
					_active = _originalActive;
					var l = new List<string>();
					var logStartLine = LogEnt.StartLine(_ts);
					l.Add($"\r\n{logStartLine}");
					var lineStart = $"\t";
					if (_header != null)
					{
						l.Add(_header);
					}
					for (var i = 0; i < _ents.Count; ++i)
					{
						l.Add(lineStart + _ents[i].Line);
					}
					if (_result != null)
					{
						l.Add(_result);
					}
					_log.Add(l.ToArray());
					_ents.Clear();
					_ts = DateTime.UtcNow;
				}
			}
		}
		public void Finish()
		{
			Flush();
		}
		public void _append(string line, bool alwaysLog = true)
		{
			lock (_ents)
			{
				// A line with alwaysLog turns logging on for the rest of the block, whereas
				// optional lines are kept only while already active; a null line is stored as a
				// marker message and an empty one is skipped.
				if (!_active && alwaysLog)	// something unexpected happened - we didn't see something in the pipe
				{
					_active = true;
				}
				if (_active || alwaysLog)
				{
					if (_ents != null)
					{
						if (line == null)
							_ents.Add(new LogEnt("Null string passed to ServerLog.Append"));
						else if (line.Length > 0)
							_ents.Add(new LogEnt(line));
					}
				}
			}
		}
	}
}
