/*
 * Runs a periodic test email in the background by polling a one-shot timer every 100 ms and
 * sending once the configured test interval has passed. Start schedules the first send one
 * interval ahead and arms the timer. Each callback records the attempt time, then either the
 * success time or the failure details, and writes the result back to the preferences.
 */
using System;
using System.Linq;
using System.Threading;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;

namespace LORRIRIA.Email {

  public static class EmailSettingsTestTimer {

    #region Field(s)

    private const int TimerIntervalMilliseconds = 100;

    private static readonly Timer _testTimer;
    private static DateTime _nextTestTimeUtc;

    #endregion

    static EmailSettingsTestTimer() {
      EmailTestTimes = Preferences.EmailTestTimes;
      _testTimer = new Timer(OnTimerElapsed);
    }

    #region Properties

    public static EmailTestInformation EmailTestTimes { get; }

    #endregion

    public static void Start() {
      _nextTestTimeUtc = DateTime.UtcNow.Add(Preferences.EmailTestSettings.TestInterval);
      _testTimer.Change(TimerIntervalMilliseconds, Timeout.Infinite);
    }

    public static void Stop() {
      _testTimer.Change(Timeout.Infinite, Timeout.Infinite);
    }

    private static void OnTimerElapsed(object state) {
      var utcNow = DateTime.UtcNow;
      // With a 10-minute interval, for example, every poll before that time skips the send and
      // goes straight to the re-arm step.
      if (utcNow >= _nextTestTimeUtc) {
        _nextTestTimeUtc = utcNow.Add(Preferences.EmailTestSettings.TestInterval);
        var emailTestInformation = Preferences.EmailTestTimes;
        emailTestInformation.LastTestAttemptUtc = utcNow;
        emailTestInformation.ExceptionMessage = null;
        emailTestInformation.ExceptionStackTrace = null;
        try {
          Helper_Classes.EmailHelper.Send
            (Preferences.EmailTestSettings.Recipients.Select((e) => e.Email).ToList(), OptionsRes.TestEmail, OptionsRes.SuccessfulEmailSettingsSetupEmailMessage, false);
          emailTestInformation.LastSuccessfulTestUtc = utcNow;
        } catch (Exception exc) {
          emailTestInformation.ExceptionMessage = exc.GetInnerMessage();
          emailTestInformation.ExceptionStackTrace = exc.GetBaseException().StackTrace;
        } finally {
          // Stored in finally so the attempt time and any error are saved whether the send
          // succeeds or throws.
          Preferences.EmailTestTimes = emailTestInformation;
        }
      }
      // The timer is re-armed only at the end of the callback, so polls do not overlap. When auto
      // test is off, polling stops until Start is called again.
      if (Preferences.EmailTestSettings.IsAutoTestEnabled) {
        _testTimer.Change(TimerIntervalMilliseconds, Timeout.Infinite);
      }
    }
  }
}
