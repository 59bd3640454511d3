/*
 * Defines a serializable marker pinned to a point in time on a graph, with label, visibility,
 * dragging, line thickness, brush and display flags that raise property-change notifications. Each
 * setter ignores a value equal to the current one, so notifications fire only on real changes.
 * Setting Time also raises TimeChanged before the Time property notification. Serialization writes
 * only the label, time, label position and a time-zone offset. Deserialization reads those back
 * and re-applies the offset to the time, so every other setting keeps its field default.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Media;
using MTCommon;
using LORRIRIA.Reports.Properties;
using LORRIRIA.Reports.Annotations;
using LORRIRIA.Reports.Graph;

namespace LORRIRIA.Reports
{
    [Serializable]
    public class TimeMarker : NotifyPropertyChangedBase, ISerializable
    {
        private string _label = string.Empty;
        private bool _isVisible = true;
        private bool _allowDragging = true;
        private double _thickness = 2;
        private SolidColorBrush _brush = Brushes.Black;
        private bool _displayLabel = true;
        private bool _displayTime = false;
        /// <summary>
        /// Its Kind is kept as assigned, but comparisons in the Time setter are made in UTC.
        /// </summary>
        private DateTime _time;
        private GraphLineLabelPosition _labelPosition;

        public TimeMarker()
        {
        }

        /// <summary>
        /// Entries are read by name regardless of order, and unknown names are ignored. Label and
        /// LabelPosition go through their setters; an absent LabelPosition entry leaves the field
        /// at its default.
        /// </summary>
        public TimeMarker(SerializationInfo info, StreamingContext context)
        {
            var time = new DateTime();
            // Stays null when the data has no TimeZone entry, so the stored time is then used
            // unchanged.
            TimeSpan? timeSpanOffset = null;

            foreach (var entry in info)
            {
                switch (entry.Name)
                {
                    case nameof(Label):
                        Label = info.GetString(entry.Name);
                        break;
                    case "Time":
                        time = info.GetDateTime(entry.Name);
                        break;
                    case "TimeZone":
                        timeSpanOffset = (TimeSpan)info.GetValue(entry.Name, typeof(TimeSpan));
                        break;
                    case "LabelPosition":
                        LabelPosition = (GraphLineLabelPosition)info.GetValue(entry.Name, typeof(GraphLineLabelPosition));
                        break;
                }
            }

            if (timeSpanOffset != null)
            {
                // Runs only after the loop, since the TimeZone entry may come before or after the
                // Time entry.
                time = time.ToActualLocalTime(timeSpanOffset.Value);
            }

            // Assigned through the setter, so a time equal in UTC to the default field value
            // raises no notification.
            Time = time;
        }

        /// <summary>
        /// Gets or sets the Label.
        /// </summary>
        public string Label
        {
            get { return _label; }
            set
            {
                // Compares against the current text, which starts as an empty string, so the first
                // assignment of a non-empty label notifies.
                if (_label.Equals(value))
                {
                    return;
                }
                _label = value;
                OnPropertyChanged(nameof(Label));
            }
        }

        public GraphLineLabelPosition LabelPosition
        {
            get { return _labelPosition; }
            set
            {
                if (_labelPosition.Equals(value))
                {
                    return;
                }
                _labelPosition = value;
                OnPropertyChanged(nameof(LabelPosition));
            }
        }

        /// <summary>
        /// Gets or sets the IsVisible.
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible.Equals(value))
                {
                    return;
                }
                _isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        /// <summary>
        /// Gets or sets the AllowDragging.
        /// </summary>
        public bool AllowDragging
        {
            get { return _allowDragging; }
            set
            {
                if (_allowDragging.Equals(value))
                {
                    return;
                }
                _allowDragging = value;
                OnPropertyChanged(nameof(AllowDragging));
            }
        }

        public double Thickness
        {
            get { return _thickness; }
            set
            {
                if (_thickness.Equals(value))
                {
                    return;
                }
                _thickness = value;
                OnPropertyChanged(nameof(Thickness));
            }
        }

        public SolidColorBrush Brush
        {
            get { return _brush; }
            set
            {
                if (_brush.Equals(value))
                {
                    return;
                }
                _brush = value;
                OnPropertyChanged(nameof(Brush));
            }
        }

        /// <summary>
        /// Gets or sets the DisplayLabel.
        /// </summary>
        public bool DisplayLabel
        {
            get { return _displayLabel; }
            set
            {
                if (_displayLabel.Equals(value))
                {
                    return;
                }
                _displayLabel = value;
                OnPropertyChanged(nameof(DisplayLabel));
            }
        }

        /// <summary>
        /// Gets or sets the DisplayTime.
        /// </summary>
        public bool DisplayTime
        {
            get { return _displayTime; }
            set
            {
                if (_displayTime.Equals(value))
                {
                    return;
                }
                _displayTime = value;
                OnPropertyChanged(nameof(DisplayTime));
            }
        }


        /// <summary>
        /// Gets or sets the Time.
        /// </summary>
        public DateTime Time
        {
            get { return _time; }
            set
            {
                // Both sides are converted to UTC, so a Local time and the Utc time for the same
                // instant count as equal. In that case nothing is stored and the old Kind is kept.
                // Unspecified values are treated as local by ToUniversalTime.
                if (_time.ToUniversalTime().Equals(value.ToUniversalTime()))
                {
                    return;
                }

                _time = value;
                // TimeChanged handlers run before PropertyChanged listeners for Time.
                OnTimeChanged();
                OnPropertyChanged(nameof(Time));
            }
        }

        public event MarkerTimeChangedEventHandler TimeChanged;

        private void OnTimeChanged()
        {
            // The delegate is copied first so that it cannot become null between the check and the
            // call.
            MarkerTimeChangedEventHandler eventHandler = TimeChanged;
            if (eventHandler != null)
            {
                eventHandler(this, new MarkerTimeChangedEventArgs(_time));
            }
        }

        /// <summary>
        /// Raises a Time notification without changing the value, so bound views reread and
        /// reformat the current time.
        /// </summary>
        public void RefreshTime()
        {
            OnPropertyChanged(nameof(Time));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(Label), Label);
            info.AddValue("Time", Time);

            // The position is written only when it is not Start, so a marker at Start is stored
            // without this entry.
            if (LabelPosition != GraphLineLabelPosition.Start)
            {
                info.AddValue(nameof(LabelPosition), LabelPosition);
            }

            // The offset is computed from Time: zero for a Utc value, or the machine's local
            // offset at that instant for Local and Unspecified values. The constructor applies it
            // when reading the marker back.
            info.AddValue("TimeZone", new DateTimeOffset(Time).Offset);
        }
    }
}
