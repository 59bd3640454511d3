using System;
using System.Runtime.Serialization;
using System.Text;
using MTCommon;

namespace LORRIRIA.Email
{
    /// <summary>
    /// A container for information about a test of email configuration.
    /// </summary>
    [Serializable]
    public class EmailTestInformation : NotifyPropertyChangedBase, ISerializable
    {
        #region Construnction

        /// <summary>
        /// Deserialization logic.
        /// </summary>
        /// <param name="info"/>
        /// <param name="context"/>
        private EmailTestInformation(SerializationInfo info, StreamingContext context)
        {
            // Entries are read by name, so their order in the stream does not matter and a missing
            // name leaves that field at its default (DateTime.MinValue or null). Names not listed
            // are ignored.
            foreach (var entry in info)
            {
                switch (entry.Name)
                {
                    case LastTestAttemptUtcSerializationName:
                        // Values pass through the property setters, so a restored value that
                        // differs from the default raises PropertyChanged during construction.
                        LastTestAttemptUtc = (DateTime)info.GetValue(entry.Name, typeof(DateTime));
                        break;

                    case LastSuccessfulTestUtcSerializationName:
                        LastSuccessfulTestUtc = (DateTime)info.GetValue(entry.Name, typeof(DateTime));
                        break;

                    case ExceptionMessageSerializationName:
                        ExceptionMessage = info.GetString(entry.Name);
                        break;

                    case ExceptionStackTraceSerializationName:
                        ExceptionStackTrace = info.GetString(entry.Name);
                        break;
                }
            }
        }

        #endregion //Construnction

        #region Serialization Names

        /// <summary>
        /// The name that will be used to identify the LastTestAttemptUtc field in serialized form.
        /// </summary>
        private const string LastTestAttemptUtcSerializationName = "LastTestAttemptUtc";

        /// <summary>
        /// The name that will be used to identify the LastSuccessfulTestUtc field in serialized form.
        /// </summary>
        private const string LastSuccessfulTestUtcSerializationName = "LastSuccessfulTestUtc";

        /// <summary>
        /// The name that will be used to identify the ExceptionMessage field in serialized form.
        /// </summary>
        private const string ExceptionMessageSerializationName = "ExceptionMessage";

        /// <summary>
        /// The name that will be used to identify the ExceptionStackTrace field in serialized form.
        /// </summary>
        private const string ExceptionStackTraceSerializationName = "ExceptionStackTrace";

        #endregion //Serialization Names

        #region Data

        /// <summary>
        /// Backing field for LastTestAttemptUtc.
        /// </summary>
        private DateTime _lastTestAttemptUtc;

        /// <summary>
        /// Backing field for LastSuccessfulTestUtc.
        /// </summary>
        private DateTime _lastSuccessfulTestUtc;

        /// <summary>
        /// Backing field for ExceptionMessage.
        /// </summary>
        private string _exceptionMessage;

        /// <summary>
        /// Backing field for ExceptionStackTrace.
        /// </summary>
        private string _exceptionStackTrace;

        #endregion //Data

        #region Properties

        #region LastTestAttemptUtc

        /// <summary>
        /// Gets or sets the UTC timestamp indicating the last time emails tested.
        /// </summary>
        public DateTime LastTestAttemptUtc
        {
            // Reads DateTime.MinValue until the first test attempt is recorded or restored.
            get { return _lastTestAttemptUtc; }
            set 
            {
                // DateTime equality compares ticks only, so a value with the same ticks but a
                // different Kind is not stored and raises no notification.
                if (_lastTestAttemptUtc == value)
                    return;

                _lastTestAttemptUtc = value;

                // The serialization name doubles as the property name for change notification, so
                // renaming either the property or the constant alone breaks bindings or saved
                // data.
                OnPropertyChanged(LastTestAttemptUtcSerializationName);
            }
        }

        #endregion //LastTestAttemptUtc

        #region LastSuccessfulTestUtc

        /// <summary>
        /// Gets or sets the UTC timestamp indicating the last time that emails tested successfully.
        /// </summary>
        public DateTime LastSuccessfulTestUtc
        {
            // Stays DateTime.MinValue until a test passes, so a value earlier than
            // LastTestAttemptUtc means the latest attempt failed.
            get { return _lastSuccessfulTestUtc; }
            set
            {
                if (_lastSuccessfulTestUtc == value)
                    return;

                _lastSuccessfulTestUtc = value;

                OnPropertyChanged(LastSuccessfulTestUtcSerializationName);
            }
        }

        #endregion //LastSuccessfulTestUtc

        #region ExceptionMessage

        /// <summary>
        /// Gets or sets a details message for an exception that occurred when testing email configuration or credentials.  It should be displayed only to administrative accounts.
        /// </summary>
        public string ExceptionMessage
        {
            get { return _exceptionMessage; }
            set
            {
                // string.Equals treats two nulls as equal and is ordinal and case-sensitive, so a
                // change in case alone counts as a change and is reported.
                if (string.Equals(_exceptionMessage, value))
                    return;

                _exceptionMessage = value;

                OnPropertyChanged(ExceptionMessageSerializationName);
            }
        }

        #endregion //ExceptionMessage

        #region ExceptionStackTrace

        /// <summary>
        /// Gets or sets a stack trace for an exception that occurred when testing email configuration or credentials.  It should be displayed only to administrative accounts.
        /// </summary>
        public string ExceptionStackTrace
        {
            get { return _exceptionStackTrace; }
            set
            {
                if (string.Equals(_exceptionStackTrace, value))
                    return;

                _exceptionStackTrace = value;

                OnPropertyChanged(ExceptionStackTraceSerializationName);
            }
        }

        #endregion //ExceptionStackTrace

        #endregion //Properties

        #region ISerializable

        /// <summary>
        /// Serializes the current instance to the serialization info object passed.
        /// </summary>
        /// <param name="info"/>
        /// <param name="context"/>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The parameter name given here differs from the actual parameter name "info".
            if (info == null)
                throw new ArgumentNullException("SerializationInfo");

            // These four names must match the cases in the deserialization constructor, or the
            // value is silently dropped on restore.
            info.AddValue(LastTestAttemptUtcSerializationName, LastTestAttemptUtc);
            info.AddValue(LastSuccessfulTestUtcSerializationName, LastSuccessfulTestUtc);
            // A null message is written as null and restored as null by GetString.
            info.AddValue(ExceptionMessageSerializationName, ExceptionMessage);
            info.AddValue(ExceptionStackTraceSerializationName, ExceptionStackTrace);
        }

        #endregion //ISerializable
    }
}
