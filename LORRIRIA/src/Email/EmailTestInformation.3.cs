/*
 * Holds the outcome of the latest email test: when it was attempted, when it last succeeded, and
 * the message and stack trace of the last failure. Each setter raises a change notification only
 * when the value differs. Custom serialization writes the four values under their property names
 * and reads them back by matching those names.
 */
using System;
using System.Runtime.Serialization;

namespace LORRIRIA.Email {

  [Serializable]
  public class EmailTestInformation : MTCommon.NotifyPropertyChangedBase, ISerializable {

    #region Field(s)

    /// <summary>
    /// These strings equal the nameof values that GetObjectData writes and the names the
    /// constructor matches.
    /// </summary>
    private const string LastTestAttemptUtcSerializationName = "LastTestAttemptUtc";
    private const string LastSuccessfulTestUtcSerializationName = "LastSuccessfulTestUtc";
    private const string ExceptionMessageSerializationName = "ExceptionMessage";
    private const string ExceptionStackTraceSerializationName = "ExceptionStackTrace";

    private DateTime _lastTestAttemptUtc;
    private DateTime _lastSuccessfulTestUtc;
    private string _exceptionMessage;
    private string _exceptionStackTrace;

    #endregion

    /// <summary>
    /// Walks every stored entry and assigns the ones it recognises. Unknown names are skipped, and
    /// absent ones keep their defaults: DateTime.MinValue for the times and null for the texts.
    /// </summary>
    private EmailTestInformation(SerializationInfo info, StreamingContext context) {
      SerializationInfoEnumerator enumerator = info.GetEnumerator();
      while (enumerator.MoveNext()) {
        SerializationEntry current = enumerator.Current;
        switch (current.Name) {
          case "LastTestAttemptUtc":
            LastTestAttemptUtc = (DateTime)info.GetValue(current.Name, typeof(DateTime));
            break;
          case "LastSuccessfulTestUtc":
            LastSuccessfulTestUtc = (DateTime)info.GetValue(current.Name, typeof(DateTime));
            break;
          case "ExceptionMessage":
            ExceptionMessage = info.GetString(current.Name);
            break;
          case "ExceptionStackTrace":
            ExceptionStackTrace = info.GetString(current.Name);
            break;
        }
      }
    }

    #region Properties

    public DateTime LastTestAttemptUtc {
      get => _lastTestAttemptUtc; set {
        if (_lastTestAttemptUtc == value) {
          return;
        }

        _lastTestAttemptUtc = value;
        OnPropertyChanged(nameof(LastTestAttemptUtc));
      }
    }

    public DateTime LastSuccessfulTestUtc {
      get => _lastSuccessfulTestUtc; set {
        if (_lastSuccessfulTestUtc == value) {
          return;
        }

        _lastSuccessfulTestUtc = value;
        OnPropertyChanged(nameof(LastSuccessfulTestUtc));
      }
    }

    public string ExceptionMessage {
      get => _exceptionMessage; set {
        // Static string.Equals treats two nulls as equal, so setting an already empty message to
        // null raises no event.
        if (string.Equals(_exceptionMessage, value)) {
          return;
        }

        _exceptionMessage = value;
        OnPropertyChanged(nameof(ExceptionMessage));
      }
    }

    public string ExceptionStackTrace {
      get => _exceptionStackTrace; set {
        if (string.Equals(_exceptionStackTrace, value)) {
          return;
        }

        _exceptionStackTrace = value;
        OnPropertyChanged(nameof(ExceptionStackTrace));
      }
    }

    #endregion

    /// <summary>
    /// Rejects a null info with ArgumentNullException before writing anything.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
      if (info == null) {
        throw new ArgumentNullException(nameof(info));
      }

      info.AddValue(nameof(LastTestAttemptUtc), LastTestAttemptUtc);
      info.AddValue(nameof(LastSuccessfulTestUtc), LastSuccessfulTestUtc);
      info.AddValue(nameof(ExceptionMessage), ExceptionMessage);
      info.AddValue(nameof(ExceptionStackTrace), ExceptionStackTrace);
    }
  }
}
