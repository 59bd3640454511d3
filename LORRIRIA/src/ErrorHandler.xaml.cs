/*
 * Shows an exception to the user and turns it into a text report that can be written to disk or
 * uploaded. The constructor fills the message box with the innermost exception's message and the
 * detail box with the whole chain of messages and stack traces. On load, a report file is written
 * to the temp folder and its path shown. The user may upload the report by button. Otherwise, if
 * automatic sending is enabled, closing uploads it on a worker thread behind a progress dialog.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using EvriRia.DatabaseLayer;
using System.IO;
using EvriRia.ValveCalibrationSimulation;
using System.Threading;
using LORRIRIA.ErrorReporting;
using MTManager.FactoryCalibration2.Commands;
using ObdaLio;
using MTManager.XMLHandler;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for ErrorHandler.xaml
    /// </summary>
    public partial class ErrorHandler : Window
    {
        private Exception _WindowException;
        /// <summary>
        /// Set by the manual send so that closing does not upload the same report twice.
        /// </summary>
        private bool HasSentException = false;

        public ErrorHandler(Exception e)
        {
            _WindowException = e;
            
            InitializeComponent();

            // GetBaseException walks to the innermost exception, so a wrapper around an
            // IOException shows the IOException's message; the detail box instead starts at the
            // outermost exception and appends each inner one in turn.
            txtMessage.Text = e.GetBaseException().Message;
            tbStackTrace.Text = e.Message + "\n" + e.StackTrace;
            Exception er = e.InnerException;
            while(er != null)
            {
                tbStackTrace.Text += "\n" + er.Message + "\n\n" + er.StackTrace;
                er = er.InnerException;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The automatic upload runs only when the setting is on and the button has not already
            // sent the report.
            if (Properties.Settings.Default.AutomaticErrorSend && !HasSentException)
            {
                ProgressDialog pd = new ProgressDialog(Properties.Resources.CheckingForASolutionEllipsis, true);
                pd.SupportsCancellation = true;
                pd.CancelText = Properties.Resources.Cancel;
                pd.Title = string.Empty;
                pd.IsIndeterminate = true;
                // The dialog runs BGErrorSend on a worker thread and stays open until it returns.
                bool result = (bool)pd.RunWorkerThreadShowDialog(new DoWorkEventHandler(this.BGErrorSend)); 
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BGErrorSend(object o, DoWorkEventArgs e)
        {
            // The upload waits two seconds, and it is skipped if e.Cancel is set after that wait.
            System.Threading.Thread.Sleep(2000);

            if (!e.Cancel)
            {
                HTTPErrorReporter.SubmitErrorReport(SerializeException(_WindowException));
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Arrow;
            try
            {
                // If writing throws, the path panel is not made visible and the window still
                // loads.
                txtPath.Text = SerializeException(_WindowException, System.IO.Path.GetTempPath());
                pnlDir.Visibility = Visibility.Visible;
            }
            catch
            {
                // Don't care.
            }
        }

        /// <summary>
        /// Only a throw counts as failure; a missing directory returns an empty path without
        /// writing and still yields true.
        /// </summary>
        public static bool TrySerializeException(Exception e)
        {
            try
            {
                SerializeException(e, System.IO.Path.GetTempPath());
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static string SerializeException(Exception e)
        {
            ExceptionXElement exeXml = new ErrorReporting.ExceptionXElement(e);

            // The report is a version line, the exception's XML and then the diagnostics text,
            // separated by newlines.
            return "EvriRia Version: " + Helpers.BuildString + "\n" + exeXml.ToString() + "\n" + LORRIRIADiagnostics.GetDiagnosticsString();
        }

        public static string SerializeException(Exception e, string directoryName)
        {
            DirectoryInfo dir = new DirectoryInfo(directoryName);

            // Nothing is written when the directory does not exist.
            if (dir.Exists)
            {
                DateTime now = DateTime.Now;
                long DateStamp = now.ToFileTime();
                // The stamp is ToFileTime, which counts 100-ns intervals since 1601 UTC. The user
                // name starts the file name inside the folder.
                string[] s = { Environment.UserName, "-LORRIRIAExceptionReport-", DateStamp.ToString(), ".txt" };
                string directory = System.IO.Path.Combine(dir.FullName, String.Concat(s));
                File.WriteAllText(directory, SerializeException(e));

                // The full path of the written file is returned for display.
                return directory;
            }
            return string.Empty;
        }

        private void SendErrorReport_Click(object sender, RoutedEventArgs e)
        {
            HTTPErrorReporter.SubmitErrorReport(SerializeException(_WindowException));
            // Marks the report as sent so that OnClosing skips the automatic upload.
            HasSentException = true;
            MessageBox.Show(Properties.Resources.ErrorReportSentThankYouForYourFeedback);
        }
    }
}
