/*
 * Keeps an epoch, a start and end time and a minimum step in seconds, and rebuilds a TimeSpan
 * format string whenever one of them changes. The format carries days, hours, minutes and seconds
 * only as far as the widest distance from the epoch to either end needs, plus fraction digits
 * taken from the step. GetTimeSpanString then prints any moment as a signed offset from the epoch.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Text;
using LORRIRIA.Reports.OSI;

namespace LORRIRIA.Reports.Grid
{
    public class TimeDeltaSyncObject //epoch is chosed for ease of use
    {
        #region Private Variables

        private DateTime _epoch;
        private DateTime _startTime;
        private DateTime _endTime;
        private double _timeDelta;

        #endregion

        #region Public Variables

        public DateTime Epoch
        {
            get { return _epoch; }
            set
            {
                // Only a real change rebuilds the format; the other three setters follow the same
                // rule.
                if (_epoch != value)
                {
                    _epoch = value;
                    UpdateTSS();
                }
            }
        }

        public DateTime StartTime
        {
            get { return _startTime; }
            set
            {
                if (_startTime != value)
                {
                    _startTime = value;
                    UpdateTSS();
                }
            }
        }

        public DateTime EndTime
        {
            get { return _endTime; }
            set
            {
                if (_endTime != value)
                {
                    _endTime = value;
                    UpdateTSS();
                }
            }
        }

        public TimeSpan TimeRange
        {
            get
            {
                return EndTime - StartTime;
            }
        }

        public double MinTimeDeltaSeconds
        {
            get { return _timeDelta; }
            set
            {
                if (_timeDelta != value)
                {
                    _timeDelta = value;
                    UpdateTSS();
                }
            }
        }

        public TimeSpan MaxFromEpoch
        {
            get
            {
                // With epoch 10:00, start 09:30 and end 12:00, d1 is 30 minutes and d2 is 2 hours,
                // so 2 hours is returned.
                TimeSpan d1 = Epoch - StartTime;
                TimeSpan d2 = EndTime - Epoch;

                if (d1 > d2)
                    return d1;
                else
                    return d2;
            }
        }

        #endregion

        #region Format

        /// <summary>
        /// Stays null until a setter changes a value, so GetTimeSpanString needs one such change
        /// first.
        /// </summary>
        public string TimeFormatString { get; private set; }

        #endregion

        void UpdateTSS()
        {
            TimeSpan ts = MaxFromEpoch;

            StringBuilder sb = new StringBuilder("{0:");

            // Abs covers an epoch outside the range, where one distance is negative; a 2 hour span
            // skips days and gives hh, mm and ss parts.
            if (Math.Abs(ts.TotalDays) >= 1)
                sb.Append(@"d\.");
            if (Math.Abs(ts.TotalHours) >= 1)
                sb.Append(@"hh\:");
            if (Math.Abs(ts.TotalMinutes) >= 1)
                sb.Append(@"mm\:");
            if (Math.Abs(ts.TotalSeconds) >= 1)
                sb.Append(@"ss");

            int sigDigits = MTReport.GetNumberofSigDigits(MinTimeDeltaSeconds);

            if (sigDigits > 0)
                sb.Append(@"\." + new string('f', sigDigits));

            sb.Append('}');

            TimeFormatString = sb.ToString();
        }

        public string GetTimeSpanString(DateTime current)
        {
            // Both sides go to UTC so times of different Kind subtract consistently.
            TimeSpan ts = current.ToUniversalTime() - Epoch.ToUniversalTime();

            // TimeSpan custom formats print no sign, so it is added by hand; a zero offset gets
            // "-".
            if (ts.TotalMilliseconds > 0)
                return "+" + string.Format(TimeFormatString, ts);
            else
                return "-" + string.Format(TimeFormatString, ts);
        }
    }
}
