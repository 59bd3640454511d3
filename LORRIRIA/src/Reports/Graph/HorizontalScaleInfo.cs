/*
 * Holds the start and end of a graph's time axis and raises a property-change notification
 * whenever either one is set to a different value.
 */
using VelleNix.Helpers;
using System;
using MTCommon;
using MTCommon.Extensions;

namespace LORRIRIA.Reports.Graph
{
    public sealed class HorizontalScaleInfo : NotifyPropertyChangedBase
    {
        private DateTime _start;
        private DateTime _end;

        /// <summary>
        /// No ordering is enforced here, so End may come before Start.
        /// </summary>
        public HorizontalScaleInfo(DateTime start, DateTime end)
        {
            _start = start;
            _end = end;
        }

        public DateTime Start
        {
            get { return _start; }
            set
            {
                // Setting the same value again returns early, so listeners get no notification.
                if (_start.Equals(value))
                    return;
                _start = value;
                OnPropertyChanged("Start");
            }
        }

        public DateTime End
        {
            get { return _end; }
            set
            {
                if (_end.Equals(value))
                    return;
                _end = value;
                OnPropertyChanged("End");
            }
        }
    }
}
