/*
 * Turns a DateTime into a signed offset label such as "t +01:25:00" relative to a chosen Epoch.
 * Epoch, StartTime, EndTime and MinTimeDeltaSeconds are shared state, and any change to one of
 * them rebuilds TimeFormatString through UpdateTSS. GetTimeSpanString then formats offsets with
 * that cached string.
 */
using System;
using System.Linq;
using System.Text;

namespace LORRIRIA.Reports.Grid
{
    public class TimeDeltaSyncObject
    {
        DateTime _epoch;
        DateTime _startTime;
        DateTime _endTime;
        double _timeDelta;

        public DateTime Epoch
        {
            get{ return _epoch; }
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
            get { return EndTime - StartTime; }
        }
        public double MinTimeDeltaSeconds
        {
            get { return _timeDelta; }
            set 
            {
                // Only a real change triggers UpdateTSS. So TimeFormatString stays null until some
                // setter changes a value.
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
                // Example: StartTime 10:00, Epoch 10:05 and EndTime 11:30 give 5 min against 85
                // min. The result is 01:25:00.
                TimeSpan dtFromFS = Epoch - StartTime;
                TimeSpan dtFromLS = EndTime - Epoch;
                if(dtFromFS > dtFromLS)
                    return dtFromFS;
                else
                    return dtFromLS;
            }
        }
        private string _tssFormatString;
        public string TimeFormatString 
        {
            get { return _tssFormatString; }
            private set
            {
                _tssFormatString = value;
            }
        }

        private void UpdateTSS()
        {
            TimeSpan ts = MaxFromEpoch;

            // Each unit is included only if the widest offset reaches it. The backslashes make '.'
            // and ':' literal in TimeSpan custom formats. For 01:25:00 this yields {0:hh\:mm\:ss,
            // because there is no day part.
            StringBuilder sb = new StringBuilder("{0:");
            if (Math.Abs(ts.TotalDays) >= 1)
                sb.Append("d\\.");
            if (Math.Abs(ts.TotalHours) >= 1)
                sb.Append("hh\\:");
            if (Math.Abs(ts.TotalMinutes) >= 1)
                sb.Append("mm\\:");
            if (Math.Abs(ts.TotalSeconds) >= 1)
                sb.Append("ss");

            // The count returned here sets how many 'f' digits follow the seconds. For example, 2
            // appends \.ff.
            int sigdigit = MTReport.GetNumberofSigDigits(MinTimeDeltaSeconds);

            if (sigdigit > 0)
                sb.Append("\\." + new string('f', sigdigit));

            sb.Append("}");
            TimeFormatString = sb.ToString();
        }
        public string GetTimeSpanString(DateTime current)
        {
            // Both sides are converted to UTC, so Local and Utc kinds compare on the same basis.
            TimeSpan tsFromEpoch = current.ToUniversalTime() - Epoch.ToUniversalTime();

            if (tsFromEpoch.TotalMilliseconds > 0)
                return "t +" + string.Format(TimeFormatString, tsFromEpoch);
            else if (tsFromEpoch.TotalMilliseconds < 0)
                return "t -" + string.Format(TimeFormatString, tsFromEpoch.Duration());
            else
                return "t " + string.Format(TimeFormatString, tsFromEpoch);
        }
    }
}
