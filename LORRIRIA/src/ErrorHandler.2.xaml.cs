/*
 * Window that shows an exception's base message and a chained stack trace, and on load writes the
 * serialized exception to an XML file in the temp folder. A serialized report joins a build
 * string, the ExceptionXElement XML and a diagnostics string. The send button uploads the report
 * and sets HasSentException. When the window closes, if automatic sending is enabled and that flag
 * is still false, a progress dialog runs the upload on a worker thread. The flag is the only state
 * shared by the manual and automatic paths.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Security;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using MTCommon.Extensions;
using LORRIRIA.ErrorReporting;
using LORRIRIA.Properties;
using ObdaLio;

namespace LORRIRIA
{
    public partial class ErrorHandler
    {
        #region Constructors
        public ErrorHandler(Exception e)
        {
            _WindowException = e;
            InitializeComponent();
            // The headline shows the innermost exception's message through GetBaseException, while
            // the trace box starts from the outer exception.
            txtMessage.Text = e.GetBaseException().Message;
            tbStackTrace.Text = e.Message + "\r\n" + e.StackTrace;
            Exception ie = e.InnerException;
            // Walks the chain from outer to inner, appending each message and stack trace, so a
            // three-level chain gives three message blocks.
            while (ie != null)
            {
                tbStackTrace.Text += "\r\n" + ie.Message + "\r\nInner Stack Trace: " + ie.StackTrace;
                ie = ie.InnerException;
            }
        }
        #endregion

        #region Methods

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (LORRIRIA.Properties.Settings.Default.AutomaticErrorSend && !HasSentException)
            {
                var pd = new ProgressDialog(Properties.Resources.CheckingForASolutionEllipsis, true)
                                {
                                    SupportsCancellation = true, 
                                    CancelText = Properties.Resources.Cancel,
                                    Title = String.Empty, 
                                    IsIndeterminate = true,
                                };
                pd.RunWorkerThreadShowDialog(BGErrorSend);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BGErrorSend(object o, DoWorkEventArgs e)
        {
            // Waits two seconds, then sends the report only if e.Cancel has not been set.
            Thread.Sleep(2000);
            if (!e.Cancel)
                //report the error
                HTTPErrorReporter.SubmitErrorReport(SerializeException(_WindowException));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
            try
            {
                // Shows the path of the written file; if writing throws, the next line is skipped
                // and the directory panel stays hidden.
                txtPath.Text = SerializeException(_WindowException, Path.GetTempPath());
                pnlDir.Visibility = Visibility.Visible;
            }
            //if an error occurred while creating this window do nothing
            catch
            {
            }
        }
        #endregion

        #region Utility Methods

        /// <summary>
        /// ErrorHandler attempts to serialize the exception without throwing an
        /// exception of its own
        /// </summary>
        public static bool TrySerializeException(Exception e)
        {
            try
            {
                SerializeException(e, Path.GetTempPath());
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static string SerializeException(Exception e)
        {
            ExceptionXElement xEx = new ExceptionXElement(e);
            return "<Root>" + Helpers.BuildString + "\r\n" + xEx.ToString() + "\r\n" + LORRIRIADiagnostics.GetDiagnosticsString();
        }

        public static string SerializeException(Exception e, string directoryName)
        {
            DirectoryInfo di = new DirectoryInfo(directoryName);
            if (di.Exists)
            {
                // DirectoryInfo's ToString returns the path as given, and GetTempPath ends with a
                // separator, so the file goes inside that folder and is named from the user name,
                // an underscore, the file-time ticks and ".xml".
                string path = di + Environment.UserName + "_" + DateTime.Now.ToFileTime() + ".xml";
                File.WriteAllText(path, SerializeException(e));
                return path;
            }
            // If the directory does not exist, nothing is written and an empty string is returned,
            // which Window_Loaded then displays as the path.
            return String.Empty;
        }
        #endregion

        #region Event Handlers

        private void SendErrorReport_Click(object sender, RoutedEventArgs e)
        {
            HTTPErrorReporter.SubmitErrorReport(SerializeException(_WindowException));
            HasSentException = true;
            MessageBox.Show(Properties.Resources.ErrorReportSentThankYouForYourFeedback);
        }

        #endregion

        #region ErrorHandler properties
        private Exception _WindowException;
        private bool HasSentException = false;
        #endregion

        
    }
}
