using System;
using System.Text;

namespace LORRIRIA
{
    /// <summary>
    /// Represents a container for error information reported to a user interface.
    /// </summary>
    public class MTError
    {
        #region Private Declarations

        private Exception _exception;
        private string _message;
        private DateTime _time;
        private string _helpTopic;
        private string _description;
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of MTError.
        /// </summary>
        /// <param name="message">The error message description of the error</param>
        /// <param name="exception">The exception that is associated with the report (optional).</param>
        /// <param name="helpTopic">Help topic to direct users to for further information
        /// (optional).</param>
        public MTError(string message, Exception exception, string helpTopic, string description)
        {
            Message = message;
            Exception = exception;
            HelpTopic = helpTopic;
            Description = description;
            // Time is taken when the report object is built, in local time, so it marks when the
            // error was reported rather than when any exception was thrown.
            Time = DateTime.Now;
        }

        /// <summary>
        /// Creates a new instance of MTError for an exception, with the exception's message, and
        /// records where it was reported from.
        /// </summary>
        public MTError(Exception exception, string callerMemberName, string sourceFilePath, int sourceLineNumber)
            : this(exception.Message, exception, string.Empty, callerMemberName, sourceFilePath, sourceLineNumber)
        {
        }

        public MTError(string message, Exception exception, string callerMemberName, string sourceFilePath, int sourceLineNumber)
            : this(message, exception, string.Empty, callerMemberName, sourceFilePath, sourceLineNumber)
        {
        }

        public MTError(string message, Exception exception, string description, string callerMemberName, string sourceFilePath, int sourceLineNumber)
            : this(message, exception, null, description)
        {
            CallerMemberName = callerMemberName;
            SourceFilePath = sourceFilePath;
            SourceLineNumber = sourceLineNumber;
        }

        #endregion

        /// <summary>
        /// The member, source file and line the error was reported from (empty and 0 when not
        /// recorded).
        /// </summary>
        public string CallerMemberName { get; private set; }

        public string SourceFilePath { get; private set; }

        public int SourceLineNumber { get; private set; }

        /// <summary>
        /// Gets the exception that is associate with the report (may be null if none).
        /// </summary>
        public Exception Exception
        {
            get { return _exception; }
            protected set { _exception = value; }
        }

        /// <summary>
        /// Gets the error message for the report.
        /// </summary>
        public string Message
        {
            get { return _message; }
            protected set { _message = value; }
        }

        /// <summary>
        /// Gets the time that the error report was generated.
        /// </summary>
        public DateTime Time
        {
            get { return _time; }
            protected set { _time = value; }
        }

        /// <summary>
        /// Gets help topic to direct users to for further information (may be null). The help topic will be
        /// used as a HelpTopic parameter when calling 
        /// <see cref="System.Windows.Forms.Help.ShowHelp(System.Windows.Forms.Control, string, System.Windows.Forms.HelpNavigator, object)"/>.
        /// </summary>
        public virtual string HelpTopic
        {
            get { return _helpTopic; }
            protected set { _helpTopic = value; }
        }

        /// <summary>
        /// Gets description for the report.
        /// </summary>
        public string Description
        {
            get { return _description; }
            protected set { _description = value; }
        }

        /// <summary>
        /// Outputs a user friendly string that summarizes everything in the error.  This should not be used as a replacement for 
        /// exception stack trace.  This information is useful for the user when reporting an issue, or checking back in on an action they
        /// did weeks / months ago.
        /// </summary>
        /// <returns>user friendly string of error</returns>
        public string ToUserReportString()
        {
            // The rule line is the builder's starting text. The AppendLine below ends it, and the
            // matching closing rule keeps reports apart when several are pasted together.
            StringBuilder sb = new StringBuilder("------------------------------------------------------------------------------------------");

            sb.AppendLine();
            sb.AppendLine(this.Time.ToString());
            // Message is always written, so a null message still leaves an empty line. Description
            // and Exception are skipped entirely when null.
            sb.AppendLine(this.Message);

            if (this.Description != null)
            {
                sb.AppendLine(this.Description);
            }

            if (this.Exception != null)
            {
                sb.AppendLine(ErrorHandler.SerializeException(this.Exception));
            }

            // This is always appended, so the base class's empty string adds one blank line before
            // the closing rule.
            sb.AppendLine(GetCustomisedString());

            sb.AppendLine("------------------------------------------------------------------------------------------");

            return sb.ToString();
        }

        /// <summary>
        /// This lets a derived report add its own lines to the user report. The base adds nothing.
        /// </summary>
        protected virtual string GetCustomisedString()
        {
            return string.Empty;
        }
    }
}
