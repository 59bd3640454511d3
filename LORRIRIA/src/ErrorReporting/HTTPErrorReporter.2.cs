using System;
using System.IO;
using System.Net;
using System.Text;

namespace LORRIRIA.ErrorReporting
{
    public static class HTTPErrorReporter
    {
        private const string ERRPT_LOCATION = "https://reporting.example/reporting/errpt.php";
        private const string CONTENT_TYPE = "application/octet-stream";
        private const string PARAM_NAME = "myfile";

        /// <summary>
        /// Any upload failure is swallowed and only written to the console, so reporting never
        /// throws to the caller.
        /// </summary>
        public static void SubmitErrorReport(string reportFileString)
        {
            try
            {
                // The upload file name is the current tick count with .txt appended.
                HttpUploadFile(ERRPT_LOCATION, reportFileString, DateTime.Now.Ticks + ".txt");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public static void SubmitUsageStatistics(string reportFileString)
        {
            try
            {
                HttpUploadFile(ERRPT_LOCATION, reportFileString, DateTime.Now.Ticks + "-STATS.txt");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Sends fileText as one multipart/form-data file field named myfile. The boundary comes
        /// from the tick count in hex, so it is unique per call.
        /// </summary>
        public static void HttpUploadFile(string url, string fileText, string file)
        {
            // Creates us a unique boundary for IHttp Multipart request
            string strBoundary = "------------" + DateTime.Now.Ticks.ToString("x");

            // Create the web request
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            // The boundary in this header must match the markers written into the body.
            request.ContentType = "multipart/form-data; boundary=" + strBoundary;
            request.Method = "POST";
            request.KeepAlive = true;
            // Create a StreamWriter to write our file data to
            StreamWriter writer = new StreamWriter(request.GetRequestStream(), Encoding.UTF8);
            try
            {
                // The first boundary
                writer.Write("\r\n--" + strBoundary + "\r\n");

                // The header for the file we are posting including
                // the field name, file name and a generic content type
                writer.Write(string.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n", PARAM_NAME, file, CONTENT_TYPE));

                // Write the file data to the stream
                writer.Write(fileText);

                // Write out the trailing boundary
                writer.Write("\r\n--" + strBoundary + "--\r\n");

                // Flush and close the stream
                writer.Close();
            }
            finally
            {
                ((IDisposable)writer).Dispose();
            }

            // Get response
            using (var response = request.GetResponse())
            {
                using (Stream stream = response.GetResponseStream())
                {
                 return;   
                }
            }
        }
    }
}
