/*
 * A WPF debug console that subscribes to DebugOut.DebugStringOut and handles each message in up to
 * two ways, both set by checkboxes. Screen output is marshalled to the UI thread and appended to a
 * single Paragraph in a RichTextBox, with each sender's colour derived from a hash of its name.
 * File output is appended to a dump file under My Documents. The event subscription is made in
 * Grid_Initialized and removed when the dispatcher shuts down. Buttons copy the log to the
 * clipboard as RTF, clear it, or do both.
 */
using VelleNix;
using Microsoft.Research.DynamicDataDisplay;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for DebugMessages.xaml
    /// </summary>
    public partial class DebugMessages : UserControl
    {
        /// <summary>
        /// The trailing space separates the timestamp from the sender prefix or the message.
        /// </summary>
        const string TimestampFormat = @"yyyy-MM-dd HH:mm:ss.fff ";

        FlowDocument Messages = new FlowDocument();
        /// <summary>
        /// Every message is appended to this one paragraph, which the clear button empties.
        /// </summary>
        Paragraph Pare = new Paragraph();

        bool _dumpToFile;
        bool _logToScreen = true;

        string dumpFileName;

        public DebugMessages()
        {
            InitializeComponent();
        }

        private void Grid_Initialized(object sender, EventArgs e)
        {
            // The list shows the values of DebugOut.EnabledDebugStrings.
            lstDebugStrings.ItemsSource = DebugOut.EnabledDebugStrings.Values;
            DebugOut.DebugStringOut += WriteString;

            Messages.Blocks.Add(Pare);

            rtbDebug.Document = Messages;
            DebugOut.WriteLine(DateTime.Now.Millisecond + @" Added to Dispatcher.ShutdownStarted");

            // The DebugOut subscription is removed when the dispatcher shuts down.
            this.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;

            chk_LogToScreen.IsChecked = true;
            
            this.Unloaded += DebugMessages_Unloaded;
        }

        void DebugMessages_Unloaded(object sender, RoutedEventArgs e)
        {
            
        }

        void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            // remove hooks
            DebugOut.WriteLine(DateTime.Now.Millisecond + @" Removed from Dispatcher.ShutdownStarted");
            DebugOut.DebugStringOut -= WriteString;
            this.Unloaded -= DebugMessages_Unloaded;
            this.Dispatcher.ShutdownStarted -= Dispatcher_ShutdownStarted;
        }

        /// <summary>
        /// May be raised from any thread, so screen output goes through the dispatcher, while the
        /// file write runs on the calling thread.
        /// </summary>
        private void WriteString(string sender, string strOut)
        {
            if (_logToScreen)
            {
                this.Dispatcher.BeginInvoke(new Action(() => Device_DebugStringOut(sender, strOut)));
            }

            if (_dumpToFile)
            {
                try
                {
                    // The file name is chosen once, on the first write after dumping is enabled,
                    // and reused for every later message from this control.
                    if (string.IsNullOrEmpty(dumpFileName))
                    {
                        DirectoryInfo dir = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), @"VelleNix\PRIRONOR.exe\debug_dump"));
                        dumpFileName = Path.Combine(dir.FullName, DateTime.Now.ToFileTime() + @"_DebugOutDump.txt");
                    }
                    // No line break is added here, so each message is written exactly as received
                    // after its timestamp and sender prefix.
                    File.AppendAllText(dumpFileName, DateTime.Now.ToString(TimestampFormat) + (sender == string.Empty ? string.Empty : sender + @": ") + strOut);
                }
                catch (IOException) { }
                catch (ArgumentException) { }
                catch (NotSupportedException) { }
                catch (System.Security.SecurityException) { }
                catch (UnauthorizedAccessException) { }
            }
        }

        private void Device_DebugStringOut(string sender, String strOut)
        {
            SolidColorBrush color;
            if (!string.IsNullOrEmpty(sender))
            {
                // The hash fraction sets the hue. For example, a hash fraction of 0.5 gives a hue
                // of 180 degrees at saturation 0.6 and brightness 0.5.
                color = (new SolidColorBrush(new HsbColor(TextToHash(sender) * 360, 0.6, 0.5).ToArgbColor()));
            }

            else
            {
                color = (new SolidColorBrush(Colors.Gray));
            }

            Inline senderText = new Bold(new Run(DateTime.Now.ToString(TimestampFormat) + (sender == string.Empty ? string.Empty : sender + @": ")));
            senderText.Foreground = color;

            // Line breaks are turned into spaces, so each message takes exactly one line followed
            // by the LineBreak below.
            Inline messageText = new Run(strOut.Replace('\r', ' ').Replace('\n', ' '));
            messageText.Foreground = color;

            Pare.Inlines.Add(senderText);
            Pare.Inlines.Add(messageText);
            Pare.Inlines.Add(new LineBreak());

            // The caret is moved to the end before scrolling, so the newest message stays in view.
            rtbDebug.CaretPosition = rtbDebug.Document.ContentEnd;
            rtbDebug.ScrollToEnd();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            TextRange range = new TextRange(rtbDebug.Document.ContentStart, rtbDebug.Document.ContentEnd);
            MemoryStream ms = new MemoryStream();
            // The RTF bytes are decoded with the default encoding before they go to the clipboard
            // as text.
            range.Save(ms, DataFormats.Rtf);
            Clipboard.SetText(System.Text.Encoding.Default.GetString(ms.ToArray()), TextDataFormat.Rtf);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Pare.Inlines.Clear();
        }

        private double TextToHash(string text)
        {
            // The signed hash is read as unsigned and divided by the largest uint, giving a value
            // from 0 to 1. For example, a hash of -1 becomes 0xFFFFFFFF, which gives 1.0.
            return (uint)text.GetHashCode() / (double)0xFFFFFFFF;
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Reads chk_SaveSettings, not the sender. A null state counts as unchecked.
            _dumpToFile = chk_SaveSettings.IsChecked ?? false;
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // The copy runs first, so the clipboard gets the log before it is cleared.
            Button_Click_1(sender, e);
            Button_Click(sender, e);
        }

        private void chkLogToScreen_Checked(object sender, RoutedEventArgs e)
        {
            _logToScreen = chk_LogToScreen.IsChecked ?? false;
        }
    }
}
