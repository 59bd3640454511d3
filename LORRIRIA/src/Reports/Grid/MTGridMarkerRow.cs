/*
 * Mirrors a TimeMarker as a grid row. The constructor copies the marker's label, time, brush
 * colour and visibility into row properties and subscribes to the marker's PropertyChanged. The
 * handler then copies each later change across and raises notifications, including for the derived
 * FullLabel. The row stays subscribed until Dispose detaches the handler.
 */
using MTCommon;
using System;
using System.Windows;
using System.Windows.Media;


namespace LORRIRIA.Reports.Grid
{
    public class MTGridMarkerRow : MTGridRow, IDisposable
    {
        private TimeMarker _marker;
        private string _label = String.Empty;
        private System.Windows.Media.Color _color = Colors.Black;

        public MTGridMarkerRow(TimeMarker marker)
        {
            if (marker == null) throw new ArgumentNullException("marker");

            _marker = marker;
            // Subscribing keeps the row in step with the marker after construction; the marker
            // holds a reference to this row until Dispose removes the handler.
            _marker.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(marker_PropertyChanged);

            this.Label = marker.Label;
            this.Time = marker.Time;
            this.Color = marker.Brush.Color;
            this.Visibility = marker.IsVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        public override bool CanBeVisible
        {
            get { return _marker.IsVisible; }
        }
        
        public string FullLabel
        {
            get
            {
                string str = _label;

                if (_marker != null)
                {
                    if (_marker.DisplayTime == true)
                    {
                        // Example: label "Start" with DisplayTime true gives "Start " plus the
                        // time's default string; an empty label leaves a leading space that Trim
                        // removes.
                        str += " " + this.Time;
                    }                    
                }

                return str.Trim();
            }
        }

        public string Label
        {
            get { return _label; }
            set
            {
                if (_label.Equals(value)) return;
                _label = value;
                OnPropertyChanged("Label");
            }
        }

        public System.Windows.Media.Color Color
        {
            get { return _color; }
            set
            {
                if (_color.Equals(value)) return;
                _color = value;
                OnPropertyChanged("Color");
            }
        }

        internal TimeMarker Marker
        {
            get { return _marker; }
        }

        private void marker_PropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            TimeMarker marker = sender as TimeMarker;
            if (marker != null)
            {
                switch (e.PropertyName)
                {
                    // FullLabel is built from Label, Time and DisplayTime, so changes to any of
                    // those also raise FullLabel; Brush and IsVisible changes do not.
                    case "Label":
                        this.Label = marker.Label;
                        this.OnPropertyChanged("FullLabel");
                        break;
                    
                    case "Time":
                        this.Time = marker.Time;
                        this.OnPropertyChanged("FullLabel");
                        break;

                    case "IsVisible":
                        this.Visibility = marker.IsVisible ? Visibility.Visible : Visibility.Collapsed;
                        break;

                    case "Brush":
                        this.Color = marker.Brush.Color;
                        break;

                    case "DisplayTime":
                        this.OnPropertyChanged("FullLabel");
                        break;
                }
            }
        }

        public void Dispose()
        {
            // Delegates compare by target and method, so this new delegate still removes the one
            // added in the constructor.
            _marker.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(marker_PropertyChanged);
        }
    }
}
