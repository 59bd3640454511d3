/*
 * Wraps a HorizontalScaleInfo for data binding: Start and End read and write straight through to
 * the wrapped object and raise change notifications, while the enabled flag and date-time format
 * are fixed at construction.
 */
using System;

namespace LORRIRIA.Reports.Graph
{
    public sealed class HorizontalScaleInfoVM : MTCommon.NotifyPropertyChangedBase
    {
        private readonly HorizontalScaleInfo _scale;
        private readonly bool _isEnabled;
        private readonly string _dateTimeFormat;

        public HorizontalScaleInfoVM(HorizontalScaleInfo scale, bool enabled)
        {
            // The format is fetched once and kept in a readonly field, so later changes in the
            // helper's result never reach this instance.
            _dateTimeFormat = Helpers.GetDateTimeFormat();

            _scale = scale;
            _isEnabled = enabled;
        }

        public string DateTimeFormat
        {
            get
            {
                return _dateTimeFormat;
            }
        }

        public DateTime Start
        {
            get { return _scale.Start; }
            set
            {
                _scale.Start = value;
                // The notification is raised after every write, even when the new value equals the
                // old one.
                OnPropertyChanged("Start");
            }
        }

        public DateTime End
        {
            get { return _scale.End; }
            set
            {
                _scale.End = value;
                OnPropertyChanged("End");
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
        }
    }
}
