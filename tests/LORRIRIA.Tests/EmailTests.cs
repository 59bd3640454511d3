using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// Alarm and workflow e-mail goes out through EmailSender by SMTP to the server the settings name:
    /// here a one-message SMTP responder on loopback.
    /// </summary>
    public class EmailTests
    {
        [Fact]
        public async Task EmailSenderDeliversTheMessageToTheSmtpServer()
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // The responder runs on another thread and must be accepting before Send, which waits
            // for the greeting.
            Task<List<string>> server = Task.Run(() => Serve(listener));

            // MAIL FROM is taken from this process-wide setting.
            Properties.Settings.Default.MailFrom = "logger@example.com";
            var message = new EmailMessage2 { Subject = "Alarm: Freezer 2", Body = "Channel 1 above 30" };
            message.Recipients.Add("ops@example.com");
            message.Recipients.Add("lab@example.com");
            // The responder speaks no TLS, so the sender is told not to use SSL.
            using (var sender = new EmailSender("127.0.0.1", port, false, string.Empty, string.Empty))
            {
                sender.Send(message);
            }

            // Waits at most 20 seconds. If the session never ends, WhenAny returns the delay and
            // the test fails instead of hanging.
            Assert.Same(server, await Task.WhenAny(server, Task.Delay(TimeSpan.FromSeconds(20))));
            listener.Stop();
            List<string> session = await server;
            Assert.Contains(session, l => l.StartsWith("MAIL FROM:", StringComparison.OrdinalIgnoreCase) && l.Contains("<logger@example.com>"));
            Assert.Contains(session, l => l.StartsWith("RCPT TO:", StringComparison.OrdinalIgnoreCase) && l.Contains("<ops@example.com>"));
            Assert.Contains(session, l => l.StartsWith("RCPT TO:", StringComparison.OrdinalIgnoreCase) && l.Contains("<lab@example.com>"));
            Assert.Contains(session, l => l.StartsWith("Subject:", StringComparison.OrdinalIgnoreCase) && l.Contains("Alarm: Freezer 2"));
            // The body must arrive as a line of its own, matched exactly.
            Assert.Contains("Channel 1 above 30", session);
        }

        // The recipient pickers offer Preferences.Contacts.Except(recipients): a recipient loaded from its own
        // file is another instance with the same address, and must not be offered again.
        [Fact]
        public void TheSavedMailPasswordEncryptsAndDecryptsBack()
        {
            // Options OK and the e-mail settings keep the password through these (a weak DES key is refused).
            Assert.Equal("s3cret pass", ExtensionMethods.Decrypt(ExtensionMethods.Encrypt("s3cret pass")));
        }

        [Fact]
        public void ContactsWithTheSameAddressAreLeftOutByExcept()
        {
            var saved = new LORRIRIA.Email.Contact { Display = "Ops", Email = "ops@example.com" };
            var loaded = (LORRIRIA.Email.Contact)saved.Clone();
            var other = new LORRIRIA.Email.Contact { Display = "Lab", Email = "lab@example.com" };
            // Except goes by Equals and GetHashCode, so a clone of a saved contact counts as equal
            // and only the other contact remains.
            Assert.Equal(new[] { other }, new[] { saved, other }.Except(new[] { loaded }));
        }

        // An on-site Exchange server often has a self-signed certificate: the Exchange mailer accepts it
        // (an untrusted root that is its own issuer), and still refuses a certificate for another host.
        [Fact]
        public void AnExchangeMailerAcceptsTheServersSelfSignedCertificate()
        {
            // CN=exchange.local, its own issuer, valid to 2125
            var cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(Convert.FromBase64String(
                "MIICEDCCAXmgAwIBAgIUBSOv0psokZQmA6FYDVY1Q3ArYskwDQYJKoZIhvcNAQELBQAwGTEXMBUGA1UEAwwOZXhjaGFuZ2UubG9j" +
                "YWwwIBcNMjYxMjEzMjM0ODMzWhgPMjEyNjExMTkyMzQ4MzNaMBkxFzAVBgNVBAMMDmV4Y2hhbmdlLmxvY2FsMIGfMA0GCSqGSIb3" +
                "DQEBAQUAA4GNADCBiQKBgQDjXJ+pXxgJ1aVH5YzgqfUbA2XZHjM3XNimnzRVHlHbTq9c8zA6spSj9nrE9d+SZ15Jm2Do/BDKur7w" +
                "LGsIlIRozPOEo3XQWKIHE/hGZV0RZIUIorcDNB1TO4Qk9OlinYr/xMImJ8zTyavMVwtU5AL1ICqxD51P2zLKdNevSvdHawIDAQAB" +
                "o1MwUTAdBgNVHQ4EFgQUw07KnBc7uyrCA/wzFwGoJ9oJ2McwHwYDVR0jBBgwFoAUw07KnBc7uyrCA/wzFwGoJ9oJ2McwDwYDVR0T" +
                "AQH/BAUwAwEB/zANBgkqhkiG9w0BAQsFAAOBgQBTbc4xlqjcBqYNHe1oINTOSx62LWlep/Hr9zEdsHKOEtxxaRa+pqlURyZ86Qkh" +
                "zEubZdWJU11uF6c62y1VubKc3TfVQ8RE/HvuHrNq/9mzwPSMbPxnoXOd26oFaZae11Ogt2glUQ0on9RJUVecGiOuHqcCfdfrmdXX" +
                "jHFO5uSA9g=="));
            // Revocation checking is off, so building the chain needs no network. The build result
            // is ignored, and the chain is only handed to the callback.
            var chain = new System.Security.Cryptography.X509Certificates.X509Chain();
            chain.ChainPolicy.RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.NoCheck;
            chain.Build(cert);
            try
            {
                // Constructing the mailer installs the process-wide ServicePointManager callback.
                using (new ExchangeMailer(string.Empty, string.Empty))
                {
                    var check = ServicePointManager.ServerCertificateValidationCallback;
                    Assert.NotNull(check);
                    // Chain errors alone are accepted for this self-issued certificate, but a name
                    // mismatch is refused.
                    Assert.True(check(this, cert, chain, System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors));
                    Assert.False(check(this, cert, chain, System.Net.Security.SslPolicyErrors.RemoteCertificateNameMismatch));
                }
            }
            finally
            {
                // The process-wide callback is reset even when an assertion fails, so later tests
                // don't inherit it.
                ServicePointManager.ServerCertificateValidationCallback = null;
            }
        }

        // Answers one SMTP session and returns every line the client sent.
        static List<string> Serve(TcpListener listener)
        {
            var lines = new List<string>();
            using (TcpClient client = listener.AcceptTcpClient())
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                // SMTP lines end in CRLF. AutoFlush sends each reply before the next read blocks.
                var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                // The client waits for this 220 greeting before sending any command.
                writer.WriteLine("220 localhost ready");
                string line;
                bool data = false;
                while ((line = reader.ReadLine()) != null)
                {
                    lines.Add(line);
                    // Inside DATA every line is recorded, and only a lone "." ends the message.
                    if (data)
                    {
                        if (line == ".")
                        {
                            data = false;
                            writer.WriteLine("250 queued");
                        }
                        continue;
                    }
                    // The first four characters uppercased make the verb, so "MAIL FROM:..." gives
                    // "MAIL". Shorter lines are used whole.
                    string verb = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line.ToUpperInvariant();
                    if (verb == "DATA")
                    {
                        data = true;
                        writer.WriteLine("354 go ahead");
                    }
                    else if (verb == "QUIT")
                    {
                        writer.WriteLine("221 bye");
                        // After QUIT the loop ends. A client that closes without QUIT ends it
                        // through ReadLine returning null.
                        break;
                    }
                    else
                    {
                        // Every other command, including EHLO, MAIL and RCPT, gets 250.
                        writer.WriteLine("250 ok");
                    }
                }
            }
            return lines;
        }
    }
}
