/*
 * Formats alarm log files: it supplies the .alog extension and the Alarmlog file-name prefix. It
 * builds the header once in the constructor and writes each entry as one line of timestamp, user
 * and message.
 */
using LORRIRIA.Properties;
using System;

namespace LORRIRIA.Helper_Classes
{
    public partial class AlarmLogDataFormatter : ILogDataFormatter
    {
        private string _header;

        public AlarmLogDataFormatter()
        {
            // The header is the title line, then the view warning wrapped in comment lines, two
            // blank lines, and the column captions laid out by LogDataFormat.
            _header = string.Format(AlarmRuleRes.AlarmLogHeaderFormat, LORRIRIA.PrivateLabel.PrivateLabel.LabelingInformation.SoftwareTitle) + Environment.NewLine +
                CommentLine + AlarmRuleRes.AlarmLogViewWarning + CommentLine + Environment.NewLine + Environment.NewLine +
                string.Format(LogDataFormat,
                    LORRIRIA.Properties.Resources.Date,
                    SecurityRes.User,
                    LORRIRIA.Properties.Resources.Message) + Environment.NewLine;
        }

        public string FileExtension
        {
            get { return ".alog"; }
        }

        public string FileNamePrefix
        {
            get { return "Alarmlog"; }
        }

        public string Header
        {
            get { return _header; }
        }

        public string FormatLine(string timestamp, string username, string entry)
        {
            // Any comment-line marker inside a message is replaced, so an entry can never
            // reproduce that marker in the log.
            var en = entry.Replace(CommentLine, "(comment line)");

            // The three fields are joined with no separator and ended by "\n" rather than
            // Environment.NewLine.
            return string.Format("{0}{1}{2}\n", timestamp, username, en);
        }
    }
}
