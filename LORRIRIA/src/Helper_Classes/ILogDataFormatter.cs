namespace LORRIRIA.Helper_Classes
{
    /// <summary>
    /// How a LogWriter names its daily files and lays out their lines.
    /// </summary>
    public interface ILogDataFormatter
    {
        /// <summary>
        /// The extension of the log files, with its dot.
        /// </summary>
        string FileExtension { get; }

        /// <summary>
        /// The start of each file name, before the date.
        /// </summary>
        string FileNamePrefix { get; }

        /// <summary>
        /// The text written at the top of a new file; empty for none.
        /// </summary>
        string Header { get; }

        /// <summary>
        /// One entry as a line of the file.
        /// </summary>
        string FormatLine(string timestamp, string username, string entry);
    }

    public partial class AlarmLogDataFormatter
    {
        /// <summary>
        /// The line that sets the header's warning apart; an entry holding it is rewritten so no
        /// entry can pass for a comment.
        /// </summary>
        private const string CommentLine = "\n########################################\n";

        /// <summary>
        /// The column headings: date, user, message.
        /// </summary>
        private const string LogDataFormat = "{0,-24}{1,-20}{2}";
    }
}
