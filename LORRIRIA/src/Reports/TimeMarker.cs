using VelleNix.Helpers;
using System;
using System.Runtime.Serialization;
using System.Windows.Media;
using MTCommon;
using LORRIRIA.Reports.Graph;
using Microsoft.Research.DynamicDataDisplay;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// Class to represent a marker in time within a report plot.
    /// </summary>
    [Serializable]
    public class TimeMarker : NotifyPropertyChangedBase, ISerializable
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeMarker"/> class.
        /// </summary>
        public TimeMarker() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeMarker"/> class.
        /// This constructor is for serialization purposes only.
        /// </summary>
        /// <param name="info">info</param>
        /// <param name="context">context</param>
        public TimeMarker(SerializationInfo info, StreamingContext context)
        {
            // Entries are read by name, so a missing entry leaves its property at the field
            // default and unknown names are skipped.
            var time = new DateTime();
            TimeSpan? timeZoneOffset = null;
            var siEnum = info.GetEnumerator();
            while (siEnum.MoveNext())
            {
                var si = siEnum.Current;
                switch (si.Name)
                {
                    case "Label":
                        Label = info.GetString(si.Name);
                        break;
                    case "Time":
                        time = info.GetDateTime(si.Name);
                        break;
                    case "LabelPosition":
                        LabelPosition = (GraphLineLabelPosition)info.GetValue(si.Name, typeof(GraphLineLabelPosition));
                        break;
                    case "TimeZoneOffset":
                        timeZoneOffset = (TimeSpan)info.GetValue(si.Name, typeof(TimeSpan));
                        break;
                }
            }
            // The offset is applied only after the loop because entries can arrive in any order
            // and Time may be read before TimeZoneOffset. Records without an offset keep the time
            // exactly as stored.
            if (timeZoneOffset != null) time = time.ToActualLocalTime((TimeSpan)timeZoneOffset);
            // This assigns through the property, so the UTC equality check runs. A record with no
            // Time entry leaves the default DateTime and raises no change.
            Time = time;
        }

        #endregion

        #region Properties

        private string _label = string.Empty;
        /// <summary>
        /// Gets or sets the display label of this time marker.
        /// </summary>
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

        private GraphLineLabelPosition _labelPosition;
        /// <summary>
        /// Gets or sets the label position of this line.
        /// </summary>
        public GraphLineLabelPosition LabelPosition
        {
            get { return _labelPosition; }
            set
            {
                if (_labelPosition.Equals(value)) return;
                _labelPosition = value;
                OnPropertyChanged("LabelPosition");
            }
        }

        private bool _isVisible = true;
        /// <summary>
        /// Gets or sets the value indicating whether to display this time marker.
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible.Equals(value)) return;
                _isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        private bool _allowDragging = true;
        /// <summary>
        /// Gets or sets the value indicating whether to allow dragging of time marker at runtime.
        /// </summary>
        public bool AllowDragging
        {
            get { return _allowDragging; }
            set
            {
                if (_allowDragging.Equals(value)) return;
                _allowDragging = value;
                OnPropertyChanged("AllowDragging");
            }
        }

        private double _thickness = 2.0;
        /// <summary>
        /// Gets or sets the thickness of the time marker.
        /// </summary>
        public double Thickness
        {
            get { return _thickness; }
            set
            {
                if (_thickness.Equals(value)) return;
                _thickness = value;
                OnPropertyChanged("Thickness");
            }
        }

        private SolidColorBrush _brush = Brushes.Black;
        /// <summary>
        /// Gets or sets the brush that paints this time marker.
        /// </summary>
        public SolidColorBrush Brush
        {
            get { return _brush; }
            set
            {
                // Brush equality is reference equality. A different brush instance with the same
                // colour still counts as a change and raises the notification.
                if (_brush.Equals(value)) return;
                _brush = value;
                OnPropertyChanged("Brush");
            }
        }

        private bool _displayLabel = true;
        /// <summary>
        /// Gets or sets the value indicating whether to display label for this <see cref="TimeMarker"/>.
        /// </summary>
        public bool DisplayLabel
        {
            get { return _displayLabel; }
            set
            {
                if (_displayLabel.Equals(value)) return;
                _displayLabel = value;
                OnPropertyChanged("DisplayLabel");
            }
        }

        private bool _displayTime;
        /// <summary>
        /// Gets or sets the value indicating whether to display time for this <see cref="TimeMarker"/>.
        /// </summary>
        public bool DisplayTime
        {
            get { return _displayTime; }
            set
            {
                if (_displayTime.Equals(value)) return;
                _displayTime = value;
                OnPropertyChanged("DisplayTime");
            }
        }

        private DateTime _time;
        /// <summary>
        /// Gets or sets the time for this <see cref="TimeMarker"/>.
        /// </summary>
        public DateTime Time
        {
            get { return _time; }
            set
            {
                // Both sides are compared as UTC instants, so a value that differs only in Kind
                // does not count as a change. For example, 10:00 Local at UTC+2 equals 08:00 Utc.
                // Unspecified values are treated as local by ToUniversalTime.
                if (_time.ToUniversalTime().Equals(value.ToUniversalTime())) return;
                _time = value;
                // TimeChanged is raised before PropertyChanged("Time"). Handlers of either see the
                // new value already stored.
                OnTimeChanged();
                OnPropertyChanged("Time");
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// When the time property changes, trigger a <see cref="TimeChanged"/> event.
        /// </summary>
        private void OnTimeChanged()
        {
            TimeChanged?.Invoke(this, new MarkerTimeChangedEventArgs(_time));
        }

        /// <summary>
        /// Refreshes the <see cref="Time"/> to make sure 
        /// bindings are still valid after changing <see cref="Time"/> output mode
        /// </summary>
        public void RefreshTime()
        {
            // Raises PropertyChanged without changing the value, so bound views re-read Time and
            // format it again under the current output mode.
            OnPropertyChanged("Time");
        }

        #region ISerializable
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Label", Label);
            info.AddValue("Time", Time);
            // LabelPosition is written only when it is not Top. When the entry is absent, the
            // reader leaves the field at its default.
            if (LabelPosition != GraphLineLabelPosition.Top) info.AddValue("LabelPosition", LabelPosition);
            // For a Utc value the offset is zero. For Local or Unspecified values it is the local
            // zone's offset at that moment, for example +01:00 in a UTC+1 winter. The reader uses
            // it to adjust Time after all entries are read.
            info.AddValue("TimeZoneOffset", new DateTimeOffset(Time).Offset);
        }
        #endregion

        /// <summary>
        /// Occurs when the the Time of a <see cref="TimeMarker"/> is changed.
        /// </summary>
        public event MarkerTimeChangedEventHandler TimeChanged;

        #endregion

    }
}
