/*
 * Wraps a TimeMarker as a grid row. It copies the marker's label, time, brush color and visibility
 * when constructed, then keeps them in step by listening to the marker's PropertyChanged.
 * FullLabel adds the time, formatted with the current format string, when the marker's DisplayTime
 * is set. Call Dispose when the row is dropped: it detaches the handler, which otherwise stays
 * registered on the marker and keeps this row referenced.
 */
using MTCommon;
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace LORRIRIA.Reports.Grid
{
    public class MTGridMarkerRow : MTGridRow, IDisposable
    {
        private TimeMarker _marker;
        private string _dateTimeFormat;
        private string _label = string.Empty;
        private Color _color = Colors.Black;

        public MTGridMarkerRow(TimeMarker marker, string dateTimeFormat)
        {
            // A null marker is rejected here, and _marker is never assigned anywhere else. So the
            // other members can read it without checking.
            if (marker == null)
            {
                throw new ArgumentNullException(gb.A(1023781933));
            }
            _marker = marker;
            _marker.PropertyChanged += marker_PropertyChanged;
            _dateTimeFormat = dateTimeFormat;
            Label = marker.Label;
            Time = marker.Time;
            // Reads marker.Brush.Color directly, so the marker's Brush must already be set or
            // construction fails.
            Color = marker.Brush.Color;
            // Assigns the stored base Visibility. What the row reports also depends on
            // CanBeVisible, which reads the marker live.
            Visibility = marker.IsVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Forwards the marker's current IsVisible. When the marker is hidden, the base Visibility
        /// getter returns Collapsed even if the stored value is Visible.
        /// </summary>
        public override bool CanBeVisible
        {
            get { return _marker.IsVisible; }
        }

        public string FullLabel
        {
            get
            {
                var retVal = Label;
                if (_marker != null)
                {
                    if (_marker.DisplayTime)
                    {
                        // For example, with label "Start", DisplayTime true and format "HH:mm",
                        // the result is the label, then the separator text, then "14:05". Trim
                        // then strips leading and trailing whitespace from the whole result.
                        retVal = retVal + gb.A(1023781912) + Time.ToString(_dateTimeFormat);
                    }
                }
                return retVal.Trim();
            }
        }

        public string Label
        {
            get { return _label; }
            set
            {
                // The comparison is case-sensitive and ordinal. Assigning an identical label
                // raises no notification.
                if (_label.Equals(value))
                {
                    return;
                }
                _label = value;
                OnPropertyChanged(gb.A(1023697693));
            }
        }

        public Color Color
        {
            get { return _color; }
            set
            {
                if (_color.Equals(value))
                {
                    return;
                }
                _color = value;
                OnPropertyChanged(gb.A(1023765330));
            }
        }
        internal TimeMarker Marker
        {
            get { return _marker; }
        }

        /// <summary>
        /// Maps each marker property change onto the matching row property. The name each branch
        /// tests matches the one that row property's setter raises. Label and time changes also
        /// raise the extra notification that UpdateDateTimeFormat raises, and the last branch
        /// raises only that one. Names that match no branch are ignored.
        /// </summary>
        private void marker_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // If the sender is not a TimeMarker, the event is ignored.
            var marker = sender as TimeMarker;
            if (marker != null)
            {
                var propertyName = e.PropertyName;
                if (propertyName == gb.A(1023697693))
                {
                    Label = marker.Label;
                    OnPropertyChanged(gb.A(1023791642));
                }
                else if (propertyName == gb.A(1023750875))
                {
                    Time = marker.Time;
                    OnPropertyChanged(gb.A(1023791642));
                }
                else if (propertyName == gb.A(1023672694))
                {
                    Visibility = marker.IsVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }
                else if (propertyName == gb.A(1023792514))
                {
                    Color = marker.Brush.Color;
                }
                else if (propertyName == gb.A(1023781022))
                {
                    OnPropertyChanged(gb.A(1023791642));
                }
            }
        }

        /// <summary>
        /// The format is stored unchecked. It is only applied the next time FullLabel is read.
        /// </summary>
        public void UpdateDateTimeFormat(string format)
        {
            _dateTimeFormat = format;
            OnPropertyChanged(gb.A(1023791642));
        }

        /// <summary>
        /// Only detaches the marker handler. Removing an already removed handler does nothing, so a
        /// second call is harmless.
        /// </summary>
        public void Dispose()
        {
            _marker.PropertyChanged -= marker_PropertyChanged;
        }
    }
}
