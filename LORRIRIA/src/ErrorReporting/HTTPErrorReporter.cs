using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Serialization;

namespace LORRIRIA.ErrorReporting
{
    /// <summary>
    /// A class that will submit a HTTP Error Report to the reporting server.
    /// </summary>
    public static class HTTPErrorReporter
    {
        /// <summary>
        /// Error reports and usage statistics both post to this endpoint, each as a part named
        /// "myfile".
        /// </summary>
        private const String ERRPT_LOCATION = "https://errors.example/reporting/errpt.php";
        private const String CONTENT_TYPE = "application/octet-stream";
        private const String PARAM_NAME = "myfile";

        /// <summary>
        /// Sends an error report to the reporting server.
        /// </summary>
        /// <param name="reportFileString">The serialized exception to send as an error report.</param>
        public static void SubmitErrorReport(String reportFileString)
        {
            String tickStamp;

            try
            {
                DateTime rightNow = DateTime.Now;
                long ticks = rightNow.Ticks;
                tickStamp = ticks.ToString();

                // The name is local-time ticks plus "-report.txt". Any exception is only written
                // to the console, so callers never see a failure.
                HttpUploadFile(ERRPT_LOCATION, reportFileString, tickStamp + "-report.txt");

                return;
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Sends usage statistics to the reporting server.
        /// </summary>
        /// <param name="reportFileString">The serialized usage statistics binary to send as a report.</param>
        public static void SubmitUsageStatistics(String reportFileString)
        {
            String tickStamp;

            try
            {
                DateTime rightNow = DateTime.Now;
                long ticks = rightNow.Ticks;
                tickStamp = ticks.ToString();

                // This is the same as an error report, except that the name ends in "-stats.txt".
                HttpUploadFile(ERRPT_LOCATION, reportFileString, tickStamp + "-stats.txt");

                return;
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Uploads a file to a given URL via HTTP.
        /// </summary>
        /// <param name="url">The URL to send the file to.</param>
        /// <param name="fileText">The file to upload as a string.</param>
        /// <param name="file">The file name.</param>
        /// <remarks>
        /// References:
        ///   RFC 1867 - Form-based File Upload in HTML
        ///   RFC 2388 - Returning Values from Forms: multipart/form-data
        /// </remarks>
        public static void HttpUploadFile(String url, String fileText, String file)
        {
            String tickStamp;
            DateTime rightNow = DateTime.Now;
            long ticks = rightNow.Ticks;
            // The boundary ends in hex ticks, e.g. 255 ticks gives "ff", so it differs between
            // calls.
            tickStamp = ticks.ToString("x");

            String boundary = "----------------------------" + tickStamp;

            // Content-Type, written after this prefix, tells the server what kind of file is incoming.
            // Content-Disposition tells the server which form field the file belongs to and its file name.
            String prefix = "\r\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + PARAM_NAME + "\"; filename=\"" + file + "\"\r\n";
            // The final delimiter carries two trailing dashes, which end the multipart body.
            String suffix = "\r\n--" + boundary + "--\r\n";

            System.Net.HttpWebRequest wr;
            System.IO.StreamWriter stream;

            wr = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(url);
            // This boundary must match the delimiters written in the body.
            wr.ContentType = "multipart/form-data; boundary=" + boundary;
            wr.Method = "POST";
            wr.KeepAlive = true;

            // The body is UTF-8, matching the charset named in the part header.
            stream = new System.IO.StreamWriter (wr.GetRequestStream (), Encoding.UTF8);

            try
            {
                stream.Write (prefix);
                stream.Write ("Content-Type: text/plain; charset=UTF-8\r\n\r\n");
                stream.Write (fileText);

                stream.Write (suffix);
                // The request stream must be closed before GetResponse, or the body is incomplete.
                stream.Close ();
            }
            finally
            {
                ((IDisposable)stream).Dispose();
            }

            // The response body is ignored. An error status throws WebException, which the Submit
            // methods catch.
            using (System.Net.WebResponse response = wr.GetResponse())
            {
                using (System.IO.Stream resstream = response.GetResponseStream())
                {

                }
            }
        }
    }
}
