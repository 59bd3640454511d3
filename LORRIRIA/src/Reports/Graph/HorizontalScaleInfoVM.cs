/*
 * Wraps a HorizontalScaleInfo for data binding, passing Start and End reads and writes straight to
 * the wrapped object and raising a change notification after each write. The date-time format and
 * the enabled flag are fixed when the object is built.
 */
using VelleNix.Helpers;
using MTCommon;
using System;

namespace LORRIRIA.Reports.Graph
{
    public sealed class HorizontalScaleInfoVM : NotifyPropertyChangedBase
    {
        private readonly HorizontalScaleInfo _scale;
        private readonly bool _isEnabled;
        private readonly string _dateTimeFormat;

        public HorizontalScaleInfoVM(HorizontalScaleInfo scale, bool enabled)
        {
            // The format is read once here, so later changes to what Helpers.GetDateTimeFormat
            // returns are not picked up by this instance.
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
            get
            {
                return _scale.Start;
            }
            set
            {
                // The value is stored on the passed-in scale before notifying, so listeners
                // reading Start see the new value, as does any other holder of that scale object.
                _scale.Start = value;
                OnPropertyChanged(nameof(Start));
            }
        }

        public DateTime End
        {
            get
            {
                return _scale.End;
            }
            set
            {
                _scale.End = value;
                OnPropertyChanged(nameof(End));
            }
        }

        public bool IsEnabled
        {
            get
            {
                // There is no setter and no notification, so the flag stays as given to the
                // constructor.
                return _isEnabled;
            }
        }
    }
}
