/*
 * Holds the time of the last test attempt, the time of the last successful test, and a failure
 * message and stack trace, raising property-change notifications as each value changes. It
 * serializes itself through ISerializable: GetObjectData writes all four values under fixed keys,
 * and the private constructor reads them back by the same keys. The key constants also serve as
 * the property names passed to OnPropertyChanged, so renaming one changes both the stored key and
 * the notified name.
 */
using System;
using System.Runtime.Serialization;
using MTCommon;
using VelleNix.Helpers;

namespace LORRIRIA.Email
{
    [Serializable]
    public class EmailTestInformation : NotifyPropertyChangedBase, ISerializable
    {
        public EmailTestInformation() { }

        /// <summary>
        /// Walks the stored entries rather than asking for each key, so a missing entry leaves its
        /// property at the default and unknown names are skipped; values go through the setters and
        /// raise change notifications where they differ from the defaults.
        /// </summary>
        private EmailTestInformation(SerializationInfo info, StreamingContext context)
        {
            var infoEnum = info.GetEnumerator();

            while (infoEnum.MoveNext())
            {
                var entry = infoEnum.Current;

                switch (entry.Name)
                {
                    case LastTestAttemptUtcSerializationName:
                        LastTestAttemptUtc = (DateTime) info.GetValue(entry.Name, typeof (DateTime));
                        break;
                    case LastSuccessfulTestUtcSerializationName:
                        LastSuccessfulTestUtc = (DateTime) info.GetValue(entry.Name, typeof (DateTime));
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

        private const string LastTestAttemptUtcSerializationName = "LastTestAttemptUtc";
        private DateTime _lastTestAttemptUtc;
        public DateTime LastTestAttemptUtc
        {
            get { return _lastTestAttemptUtc; }
            set
            {
                // Equal values return early, so assigning the same time again raises no
                // PropertyChanged.
                if (_lastTestAttemptUtc == value)
                {
                    return;
                }

                _lastTestAttemptUtc = value;
                OnPropertyChanged(LastTestAttemptUtcSerializationName);
            }
        }

        private const string LastSuccessfulTestUtcSerializationName = "LastSuccessfulTestUtc";
        private DateTime _lastSuccessfulTestUtc;
        public DateTime LastSuccessfulTestUtc
        {
            get { return _lastSuccessfulTestUtc; }
            set
            {
                if (_lastSuccessfulTestUtc == value)
                {
                    return;
                }
                
                _lastSuccessfulTestUtc = value;
                OnPropertyChanged(LastSuccessfulTestUtcSerializationName);
            }
        }

        private const string ExceptionMessageSerializationName = "ExceptionMessage";
        private string _exceptionMessage;
        public string ExceptionMessage
        {
            get { return _exceptionMessage; }
            set
            {
                // The static string.Equals compares ordinally and treats two nulls as equal, so
                // only an actual change notifies.
                if (string.Equals(_exceptionMessage, value))
                {
                    return;
                }

                _exceptionMessage = value;
                OnPropertyChanged(ExceptionMessageSerializationName);
            }
        }

        private const string ExceptionStackTraceSerializationName = "ExceptionStackTrace";
        private string _exceptionStackTrace;
        public string ExceptionStackTrace
        {
            get { return _exceptionStackTrace; }
            set
            {
                if (string.Equals(_exceptionStackTrace, value))
                {
                    return;
                }

                _exceptionStackTrace = value;
                OnPropertyChanged(ExceptionStackTraceSerializationName);
            }
        }

        /// <summary>
        /// Writes all four values even when null or default, so a round trip restores each
        /// property; a null info throws ArgumentNullException before anything is written.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue(LastTestAttemptUtcSerializationName, LastTestAttemptUtc);
            info.AddValue(LastSuccessfulTestUtcSerializationName, LastSuccessfulTestUtc);
            info.AddValue(ExceptionMessageSerializationName, ExceptionMessage);
            info.AddValue(ExceptionStackTraceSerializationName, ExceptionStackTrace);
        }
    }
}
