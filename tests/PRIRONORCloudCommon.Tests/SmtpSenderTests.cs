using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using PRIRONOR.Cloud.Common;
using Xunit;

namespace PRIRONORCloudCommon.Tests
{
    public class SmtpSenderTests
    {
        /// <summary>
        /// Minimal SMTP server on loopback: answers each command, keeps every line it receives and
        /// refuses RCPT for addresses containing "refused".
        /// </summary>
        private sealed class LoopbackSmtp : IDisposable
        {
            /// <summary>
            /// Port 0 lets the OS choose a free port, which Port reads back after Start.
            /// </summary>
            private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            public readonly List<string> Lines = new List<string>();
            public int Sessions;

            public LoopbackSmtp()
            {
                _listener.Start();
                // Serve loops on a pool thread; Stop in Dispose makes AcceptTcpClient throw, which
                // ends it.
                Task.Run(() => Serve());
            }

            public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

            private void Serve()
            {
                try
                {
                    while (true)
                    {
                        // Clients are served one after another, never at once.
                        using (TcpClient client = _listener.AcceptTcpClient())
                        using (NetworkStream ns = client.GetStream())
                        using (var reader = new StreamReader(ns, Encoding.ASCII))
                        using (var writer = new StreamWriter(ns, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
                        {
                            // Sessions is counted under the Lines lock because the test thread
                            // reads both.
                            lock (Lines) Sessions++;
                            writer.WriteLine("220 localhost ready");
                            bool data = false;
                            string line;
                            while ((line = reader.ReadLine()) != null)
                            {
                                lock (Lines) Lines.Add(line);
                                // After DATA every line is message body, recorded but not
                                // answered, until a lone "." ends it.
                                if (data) { if (line == ".") { data = false; writer.WriteLine("250 queued"); } continue; }
                                string cmd = line.ToUpperInvariant();
                                // Only RCPT is refused; comparing upper-cased text makes the
                                // "refused" match case-insensitive.
                                if (cmd.StartsWith("RCPT") && cmd.Contains("REFUSED")) writer.WriteLine("550 no such user");
                                else if (cmd.StartsWith("DATA")) { data = true; writer.WriteLine("354 go ahead"); }
                                else if (cmd.StartsWith("QUIT")) { writer.WriteLine("221 bye"); break; }
                                else writer.WriteLine("250 OK");
                            }
                        }
                    }
                }
                catch (Exception) { } // listener stopped
            }

            public string Transcript { get { lock (Lines) return string.Join("\n", Lines); } }

            public void Dispose() { _listener.Stop(); }
        }

        private static SmtpSender Sender(LoopbackSmtp server)
        {
            return new SmtpSender(new SmtpSender.HostInfo(IPAddress.Loopback.ToString(), server.Port), new SmtpSender.FromInfo("logger@test.example", "Logger"));
        }

        [Fact]
        public void SendsAnHtmlMailToEachAddress()
        {
            using (var server = new LoopbackSmtp())
            {
                Exception ex;
                // Spaces around the subject and a newline in the body check that the subject is
                // trimmed and line breaks become <br>.
                bool sent = Sender(server).Send(new[] { "a@test.example", "b@test.example" }, "  Alarm  ", "line1" + Environment.NewLine + "line2", out ex);
                Assert.Null(ex);
                Assert.True(sent);
                string t = server.Transcript;
                Assert.Contains("MAIL FROM:<logger@test.example>", t);
                Assert.Contains("RCPT TO:<a@test.example>", t);
                Assert.Contains("RCPT TO:<b@test.example>", t);
                Assert.Contains("Subject: Alarm", t);
                Assert.Contains("line1<br>line2", t);
            }
        }

        [Fact]
        public void ARefusedAddressGivesFalseAndTheReason()
        {
            using (var server = new LoopbackSmtp())
            {
                SmtpSender sender = Sender(server);
                Exception ex;
                Assert.False(sender.Send("refused@test.example", "s", "b", out ex));
                Assert.NotNull(ex);
                // ErrorMsg is filled as well as the exception.
                Assert.False(string.IsNullOrEmpty(sender.ErrorMsg));
            }
        }

        [Fact]
        public void LogEmailsAnExceptionOnlyWhenEmailExceptionsIsOn()
        {
            using (var server = new LoopbackSmtp())
            {
                // Log settings are static and shared, so finally resets them to keep later tests
                // from sending mail.
                Log.ExceptionRecipients = new[] { "ops@test.example" };
                Log.SmtpSender = Sender(server);
                try
                {
                    Log.EmailExceptions = false;
                    Log.Add("Method()", new InvalidOperationException("first"));
                    Log.EmailExceptions = true;
                    Log.Add("Method()", new InvalidOperationException("second"));
                }
                finally
                {
                    Log.SmtpSender = null;
                    Log.ExceptionRecipients = null;
                }
                // One session only: the exception logged while EmailExceptions was off sent
                // nothing.
                Assert.Equal(1, server.Sessions);
                Assert.Contains("second", server.Transcript);
                Assert.DoesNotContain("first", server.Transcript);
            }
        }
    }
}
