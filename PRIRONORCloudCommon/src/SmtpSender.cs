/*
 * Sends an HTML mail to one or more recipients over SMTP and reports failure through a return
 * value, an out exception and ErrorMsg instead of throwing. The host and sender details are fixed
 * at construction. A CredInfo, when given, adds a login, the SSL choice, a TLS 1.2 setting and a
 * certificate check that accepts a server only if its certificate subject contains the Match text.
 * Each Send call clears ErrorMsg first, so it describes only the latest attempt.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace PRIRONOR.Cloud.Common
{
    public class SmtpSender
    {
        public string ErrorMsg { get; private set; }

        private HostInfo _hostinfo;
        private FromInfo _frominfo;
        private CredInfo _credinfo;

        public SmtpSender(HostInfo hostinfo, FromInfo frominfo)
        {
            _hostinfo = hostinfo;
            _frominfo = frominfo;
            _credinfo = null;
        }

        public SmtpSender(HostInfo hostinfo, FromInfo frominfo, CredInfo credinfo) : this(hostinfo, frominfo)
        {
            _credinfo = credinfo;
        }

        public bool Send(string dest, string subject, string body, out Exception exception)
        {
            return Send(new string[] { dest }, subject, body, out exception);
        }

        public bool Send(string[] dests, string subject, string body, out Exception exception)
        {
            exception = null;
            ErrorMsg = "";
            bool success = false;
            try
            {
                using (MailMessage message = new MailMessage())
                {
                    // Each address is parsed by MailAddress, so one malformed recipient throws
                    // before client.Send and nothing is sent.
                    foreach (string dest in dests)
                        message.To.Add(new MailAddress(dest));

                    message.From = new MailAddress(_frominfo.Addr, _frominfo.Name);
                    // A subject that is empty after trimming is never set, so a whitespace-only
                    // subject leaves the message with no subject.
                    if (!subject.IsNullOrEmpty()) subject = subject.Trim();
                    if (!subject.IsNullOrEmpty()) message.Subject = subject;
                    message.IsBodyHtml = true;
                    // Only Environment.NewLine sequences become <br>, and the body text is not
                    // HTML-encoded, so markup in it is sent as markup; on Windows "a\r\nb" becomes
                    // "<p>a<br>b</p>" inside the wrapper.
                    message.Body = "<html><body><p>" + body.Replace(Environment.NewLine, "<br>") + "</p></body></html>";
                    message.IsBodyHtml = true;



                    if (_credinfo != null)
                    {
                        // Both settings are process-wide and affect other ServicePointManager
                        // connections, and the handler is added again on every Send that has
                        // credentials.
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                        ServicePointManager.ServerCertificateValidationCallback +=
                            delegate (object sender, X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, SslPolicyErrors sslPolicyErrors)
                        {
                            // Other connections keep the default check. For SMTP a host-name mismatch
                            // is tolerated, but any other chain error rejects; the subject must then
                            // contain Match, compared case-insensitively.
                            if (!(sender is SmtpClient)) return sslPolicyErrors == SslPolicyErrors.None;
                            if ((sslPolicyErrors & ~SslPolicyErrors.RemoteCertificateNameMismatch) != SslPolicyErrors.None) return false;
                            // Example: Match "abc" accepts a subject "CN=xABCy", because both
                            // sides are lowered before Contains.
                            return certificate.Subject.ToLower().Contains(_credinfo.Match.ToLower());
                        };
                    }

                    using (SmtpClient client = new SmtpClient())
                    {
                        client.DeliveryMethod = SmtpDeliveryMethod.Network;
                        client.Host = _hostinfo.Host;
                        client.Port = _hostinfo.Port;

                        // Without CredInfo the client sends with no credentials, and EnableSsl
                        // stays at its default.
                        if (_credinfo != null)
                        {
                            client.Credentials = new NetworkCredential(_credinfo.User, _credinfo.Pwd);
                            client.EnableSsl = _credinfo.UseSsl;
                        }

                        client.Send(message);
                        success = true;
                    }
                }
            }
            catch (Exception ex)
            {
                exception = ex;
                ErrorMsg = ex.Message;
                // The messages of the whole inner-exception chain are joined with CRLF, outermost
                // first; an SmtpException wrapping an IOException gives two lines.
                Exception iex = ex;
                while(iex.InnerException != null)
                {
                    iex = iex.InnerException;
                    ErrorMsg += "\r\n" + iex.Message;
                }
            }
            return success;
        }

        #region info structs
        public class HostInfo
        {
            public string Host { get; private set; }
            public int Port { get; private set; }
            public HostInfo(string host, int port) { Host = host; Port = port; }
        }

        public class FromInfo
        {
            public string Addr { get; private set; }
            public string Name { get; private set; }
            public FromInfo(string addr, string name) { Addr = addr; Name = name; }
        }

        /// <summary>
        /// Match must appear in the server certificate subject, ignoring case, for an SMTP
        /// connection to be accepted.
        /// </summary>
        public class CredInfo
        {
            public string User { get; private set; }
            public string Pwd { get; private set; }
            public string Match { get; private set; }
            public bool UseSsl { get; private set; }
            public CredInfo(string user, string pwd, string match, bool usessl) { User = user; Pwd = pwd; Match = match; UseSsl = usessl; }
        }
        #endregion
    }
}
