/*
 * Turns points in time into labels showing each one's signed offset from a reference epoch, with
 * the label detail fitted to a start/end window. Each setter stores a new value only when it
 * differs from the current one, and then rebuilds the cached TimeFormatString through UpdateTSS.
 * TimeFormatString is assigned only there, so at least one setter must change a value before
 * GetTimeSpanString has a format to use.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Drawing.Printing;
using System.Windows;
using ObdaLio;
using System.Windows.Threading;
using Newtonsoft.Json;

namespace LORRIRIA.Reports.Grid
{
    public class TimeDeltaSyncObject
    {
        private DateTime _epoch;
        private DateTime _startTime;
        private DateTime _endTime;
        /// <summary>
        /// Backing field for MinTimeDeltaSeconds, which sets how many fractional-second digits the
        /// format shows.
        /// </summary>
        private double _timeDelta;

        // A property for the epoch of the time delta chart, corresponding to Time = 0
        public DateTime Epoch
        {
            get
            {
                return this._epoch;
            }
            set
            {
                if (_epoch != value)
                {
                    _epoch = value;
                    UpdateTSS();
                }
            }
        }
        public DateTime StartTime
        {
            get
            {
                return this._startTime;
            }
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
            get
            {
                return this._endTime;
            }
            set
            {
                if (_endTime != value)
                {
                    _endTime = value;
                    UpdateTSS();
                }
            }
        }
        /// <summary>
        /// Negative when EndTime is earlier than StartTime.
        /// </summary>
        public TimeSpan TimeRange
        {
            get
            {
                return EndTime - StartTime;
            }
        }
        public double MinTimeDeltaSeconds
        {
            get
            {
                return this._timeDelta;
            }
            set
            {
                if (_timeDelta != value)
                {
                    _timeDelta = value;
                    UpdateTSS();
                }
            }
        }
        /// <summary>
        /// The larger of the epoch's distance to the start and its distance to the end. For
        /// example, epoch 10:00, start 09:58 and end 10:05 give 2 and 5 minutes, so 5 minutes is
        /// returned. If the epoch lies outside the window, one side is negative and the other side
        /// wins.
        /// </summary>
        public TimeSpan MaxFromEpoch
        {
            get
            {
                TimeSpan DiffFromStart = Epoch - StartTime;
                TimeSpan DiffFromEnd = EndTime - Epoch;
                return DiffFromStart > DiffFromEnd ? DiffFromStart : DiffFromEnd;
            }
        }

        private string timeFormatString;
        public string TimeFormatString
        {
            get
            {
                return timeFormatString;
            }
            private set
            {
                timeFormatString = value;
            }
        }

        /// <summary>
        /// Creates the string format for displaying times given the maximum time offset
        /// </summary>
        private void UpdateTSS()
        {
            TimeSpan dt = MaxFromEpoch;
            System.Text.StringBuilder sb = new System.Text.StringBuilder("{0:");
            // Any span that passes a larger unit's test also passes every smaller one, so the
            // fields run from the largest needed unit down to seconds. For example, 1.5 hours
            // yields {0:hh\:mm\:ss}. The backslashes escape literal characters in a custom
            // TimeSpan format.
            if ((int)Math.Abs(dt.TotalDays) >= 1)
            {
                sb.Append("d\\ ");
            }
            if ((int)Math.Abs(dt.TotalHours) >= 1)
            {
                sb.Append("hh\\:");
            }
            if ((int)Math.Abs(dt.TotalMinutes) >= 1)
            {
                sb.Append("mm\\:");
            }
            if ((int)Math.Abs(dt.TotalSeconds) >= 1)
            {
                sb.Append("ss");
            }
            // The digit count comes from MTReport.GetNumberofSigDigits. When it returns zero or
            // less, no fractional part is added.
            int nSigDigits = MTReport.GetNumberofSigDigits(MinTimeDeltaSeconds);
            if (nSigDigits > 0)
            {
                sb.Append("\\.");
                sb.Append(new String('f', nSigDigits));
            }
            sb.Append("}");
            TimeFormatString = sb.ToString();
        }
        public string GetTimeSpanString(DateTime current)
        {
            DateTime StartingTime = Epoch;
            // Both times are converted to UTC before subtracting, so the difference is taken on
            // the same basis.
            DateTime currentDateTimeCorrectLocale = current.ToUniversalTime();
            DateTime StartingTimeCorrectLocale = StartingTime.ToUniversalTime();
            TimeSpan DeltaSpan = currentDateTimeCorrectLocale - StartingTimeCorrectLocale;
            // A custom TimeSpan format drops the sign, so it is added here: "+" after the epoch,
            // "-" before it. Zero gets none.
            if (DeltaSpan.TotalMilliseconds > 0)
            {
                return "+" + string.Format(TimeFormatString, DeltaSpan);
            }
            if (DeltaSpan.TotalMilliseconds < 0)
            {
                return "-" + string.Format(TimeFormatString, DeltaSpan);
            }
            // A zero difference, down to whole milliseconds, gets no sign prefix.
            return string.Format(TimeFormatString, DeltaSpan);
        }
    }
}
