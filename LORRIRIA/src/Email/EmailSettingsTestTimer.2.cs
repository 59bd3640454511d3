/*
 * Sends a test email to the configured recipients at a set interval and saves the outcome in
 * preferences. A one-shot timer checks every 100 ms. Start sets the first due time one interval
 * ahead and arms the timer. Each tick sends the email if it is due, then rearms the timer only
 * while auto-test is enabled. Stop disarms it.
 */
using LORRIRIA.Helper_Classes;
using System;
using System.Linq;
using System.Threading;

namespace LORRIRIA.Email
{
  public static class EmailSettingsTestTimer
  {
    const int TimerIntervalMilliseconds = 100;
    static Timer _testTimer;
    static DateTime _nextTestTimeUtc;

    static EmailSettingsTestTimer()
    {
      EmailTestTimes = Preferences.EmailTestTimes;
      // This constructor leaves the timer unarmed, so nothing fires until Start is called.
      _testTimer = new Timer(OnTimerElapsed);
    }

    public static EmailTestInformation EmailTestTimes { get; }

    public static void Start()
    {
      _nextTestTimeUtc = DateTime.UtcNow.Add(Preferences.EmailTestSettings.TestInterval);
      // A period of -1 makes the timer fire once, and the callback rearms it.
      _testTimer.Change(TimerIntervalMilliseconds, -1);
    }

    public static void Stop()
    {
      _testTimer.Change(-1, -1);
    }

    static void OnTimerElapsed(object state)
    {
      DateTime utcNow = DateTime.UtcNow;
      if (utcNow >= _nextTestTimeUtc)
      {
        // The next due time is set before sending, so a slow or failing send does not retry at
        // once. With a 1-hour interval, an attempt at 10:00 schedules the next one for 11:00.
        _nextTestTimeUtc = utcNow.Add(Preferences.EmailTestSettings.TestInterval);
        EmailTestInformation emailTestTimes = Preferences.EmailTestTimes;
        emailTestTimes.LastTestAttemptUtc = utcNow;
        // Earlier error details are cleared, so after a successful attempt no stale error is left.
        emailTestTimes.ExceptionMessage = null;
        emailTestTimes.ExceptionStackTrace = null;
        try
        {
          EmailHelper.Send(Preferences.EmailTestSettings.Recipients.Select(e => e.Email).ToList(), Properties.OptionsRes.TestEmail,
            Properties.OptionsRes.SuccessfulEmailSettingsSetupEmailMessage, false);
          emailTestTimes.LastSuccessfulTestUtc = utcNow;
        }
        catch (Exception ex)
        {
          emailTestTimes.ExceptionMessage = ex.GetInnerMessage();
          emailTestTimes.ExceptionStackTrace = ex.GetBaseException().StackTrace;
        }
        finally
        {
          // The result is saved in finally, so the attempt time is stored whether the send
          // succeeds or fails.
          Preferences.EmailTestTimes = emailTestTimes;
        }
      }
      // When auto-test is off, the timer is not rearmed and stays idle until Start is called
      // again.
      if (Preferences.EmailTestSettings.IsAutoTestEnabled)
      {
        _testTimer.Change(TimerIntervalMilliseconds, -1);
      }
    }
  }
}
