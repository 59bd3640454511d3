/*
 * Sends a scheduled test email from a timer that polls every 100 ms and records each attempt's
 * time, success time or error in the stored test information. Start sets the first test one
 * interval ahead and arms the timer. Each tick checks whether the test is due and then rearms
 * itself only while auto-testing is enabled. Stop disarms the timer.
 */
using System;
using System.Linq;
using System.Threading;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;

namespace LORRIRIA.Email
{
    /// <summary>
    /// Sends email tests according to the schedule stored in preferences.
    /// </summary>
    public static class EmailSettingsTestTimer
    {
        #region Constants and Fields

        /// <summary>
        /// Poll interval.
        /// </summary>
        private const Int32 TimerIntervalMilliseconds = 100;

        /// <summary>
        /// Created with no due time, so it does not fire until Start arms it, and each arming fires
        /// only once because the period is Infinite.
        /// </summary>
        private static readonly Timer _testTimer;

        private static DateTime _nextTestTimeUtc;

        #endregion

        #region Construction

        static EmailSettingsTestTimer()
        {
            EmailTestTimes = Preferences.EmailTestTimes;
            _testTimer = new Timer(OnTimerElapsed);
        }

        #endregion

        #region Public Properties

        public static EmailTestInformation EmailTestTimes { get; }

        #endregion

        #region Public Methods

        public static void Start()
        {
            // With a one-hour interval, the first test runs about an hour after Start, not
            // immediately.
            _nextTestTimeUtc = DateTime.UtcNow.Add(Preferences.EmailTestSettings.TestInterval);
            _testTimer.Change(TimerIntervalMilliseconds, System.Threading.Timeout.Infinite);
        }

        public static void Stop()
        {
            _testTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
        }
        #endregion

        #region Private Methods

        private static void OnTimerElapsed(Object state)
        {
            var utcNow = DateTime.UtcNow;
            // Most ticks do nothing here; with 100 ms polling, a test runs on the first tick at or
            // after the due time.
            if (utcNow >= _nextTestTimeUtc)
            {
                // The next due time counts from this tick rather than from the previous due time,
                // so a late tick pushes the schedule later.
                _nextTestTimeUtc = utcNow.Add(Preferences.EmailTestSettings.TestInterval);
                var testInfo = Preferences.EmailTestTimes;
                testInfo.LastTestAttemptUtc = utcNow;
                testInfo.ExceptionMessage = null;
                testInfo.ExceptionStackTrace = null;
                try
                {
                    EmailHelper.Send(Preferences.EmailTestSettings.Recipients.Select(e => e.Email).ToList(), OptionsRes.TestEmail, OptionsRes.SuccessfulEmailSettingsSetupEmailMessage, false);
                    testInfo.LastSuccessfulTestUtc = utcNow;
                }
                catch (Exception ex)
                {
                    testInfo.ExceptionMessage = ExtensionMethods.GetInnerMessage(ex);
                    testInfo.ExceptionStackTrace = ex.GetBaseException().StackTrace;
                }
                finally
                {
                    // Writing back in finally stores the attempt time and any error whether or not
                    // the send threw.
                    Preferences.EmailTestTimes = testInfo;
                }
            }

            // Resetting is done after the settings have been determined to allow for a timely response
            // to updated settings.
            if (Preferences.EmailTestSettings.IsAutoTestEnabled)
            {
                // The timer fires only once per arming, so skipping this ends polling until Start
                // is called again.
                _testTimer.Change(TimerIntervalMilliseconds, System.Threading.Timeout.Infinite);
            }
        }
        #endregion
    }
}
