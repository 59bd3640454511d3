/*
 * Event data carrying a single DateTime, set once in the constructor and exposed read-only through
 * Time.
 */
using System;

namespace LORRIRIA.Reports
{
    public class MarkerTimeChangedEventArgs : EventArgs
    {
        private DateTime _time;

        public MarkerTimeChangedEventArgs(DateTime time)
        {
            this._time = time;
        }

        public DateTime Time
        {
            get { return this._time; }
        }
    }
}
