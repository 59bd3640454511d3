namespace LORRIRIA.Helper_Classes
{
    /// <summary>
    /// The daily files of MainWindow's notifications log: each error or notice shown in the
    /// notifications list, after its time.
    /// </summary>
    public class NotificationLogDataFormatter : ILogDataFormatter
    {
        public string FileExtension
        {
            get { return ".log"; }
        }

        public string FileNamePrefix
        {
            get { return "Notifications"; }
        }

        public string Header
        {
            get { return string.Empty; }
        }

        public string FormatLine(string timestamp, string username, string entry)
        {
            return string.Format("{0} {1}{2}\n", timestamp, username, entry);
        }
    }
}
