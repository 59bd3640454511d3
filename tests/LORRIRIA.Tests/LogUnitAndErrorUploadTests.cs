using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using LORRIRIA.ErrorReporting;
using LORRIRIA.Helper_Classes;
using VelleNix.Units;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// The daily log files (LogWriter, as MainWindow's notifications log uses it), the report unit
    /// menu's common unit (TypeComparer) and the error report upload (HTTPErrorReporter).
    /// </summary>
    public class LogUnitAndErrorUploadTests
    {
        [Fact]
        public void ALogThatCouldNotOpenItsNewFileWritesThereOnceItCan()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string first = Path.Combine(root, "first");
            string second = Path.Combine(root, "second");
            try
            {
                var log = new LogWriter(first, new NotificationLogDataFormatter());
                log.WriteLine("one", false);
                // The single file holds the first write; its name, the day's file, is reused in
                // the second folder.
                string fileName = Path.GetFileName(Directory.GetFiles(first).Single());

                // The new folder holds a folder under the day's file name, so the file can't open.
                string blocker = Path.Combine(second, fileName);
                Directory.CreateDirectory(blocker);
                log.SetFolderPath(second);
                // The failed open comes out of WriteLine as an exception.
                Assert.ThrowsAny<Exception>(() => log.WriteLine("lost", false));

                Directory.Delete(blocker);
                // Once the blocking folder is gone, the next write goes to the new folder.
                log.WriteLine("two", false);

                Assert.Contains("two", File.ReadAllText(Path.Combine(second, fileName)));
                // The first folder kept only what was written before the switch.
                Assert.DoesNotContain("two", File.ReadAllText(Path.Combine(first, fileName)));
            }
            finally
            {
                if (Directory.Exists(root))
                    Directory.Delete(root, true);
            }
        }

        [Fact]
        public void ChannelsWithAndWithoutAUnitHaveNoCommonUnit()
        {
            var comparer = new TypeComparer<Unit>();

            // One channel without a unit leaves the set with no common unit.
            comparer.Recalculate(new Unit[] { null, TemperatureC.Instance });
            Assert.Null(comparer.Value);

            comparer.Recalculate(new Unit[] { TemperatureC.Instance, TemperatureC.Instance });
            Assert.Same(TemperatureC.Instance, comparer.Value);
        }

        [Fact]
        public void AnErrorReportIsUploadedAsANamedFile()
        {
            // Binding port 0 gets a free port from the system; it is released so HttpListener can
            // take it.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string url = "http://127.0.0.1:" + port + "/reporting/";

            using (var listener = new HttpListener())
            {
                // HttpListener prefixes must end in "/"; the upload URL lies under this one.
                listener.Prefixes.Add(url);
                listener.Start();
                Task<string> received = Task.Run(() =>
                {
                    // Only the first request is received and answered.
                    HttpListenerContext context = listener.GetContext();
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    context.Response.StatusCode = 200;
                    context.Response.Close();
                    return body;
                });

                HTTPErrorReporter.HttpUploadFile(url + "errpt.php", "the report", "1234-report.txt");

                Assert.True(received.Wait(TimeSpan.FromSeconds(30)));
                // The multipart body's first part up to its first blank line holds the boundary
                // and the file part's headers.
                string partHeaders = received.Result.Split(new[] { "\r\n\r\n" }, StringSplitOptions.None)[0];
                Assert.Contains("Content-Disposition: form-data; name=\"myfile\"; filename=\"1234-report.txt\"", partHeaders);
                // The file part carries exactly one Content-Type line.
                Assert.Single(partHeaders.Split(new[] { "\r\n" }, StringSplitOptions.None), l => l.StartsWith("Content-Type:"));
                Assert.Contains("the report", received.Result);
            }
        }
    }
}
