/*
 * Models a draggable time marker on a graph, with its label, label position, visibility,
 * thickness, brush and time. Each property setter ignores an unchanged value and otherwise raises
 * a property-change notification. A time change also raises TimeChanged. Custom serialization
 * writes the label, the time, the label position (only when it is not Start) and the time's UTC
 * offset. The reading constructor collects those entries by name and passes the time and offset to
 * ToActualLocalTime before assigning Time.
 */
using System;
using MTCommon;
using LORRIRIA.Reports.Graph;
using System.Windows.Media;
using System.Runtime.Serialization;

namespace LORRIRIA.Reports
{
  [Serializable]
  public class TimeMarker : NotifyPropertyChangedBase, ISerializable
  {
    private string _label = string.Empty;
    private bool _displayTime;
    private DateTime _time;
    private GraphLineLabelPosition _labelPosition;
    private bool _isVisible = true;
    private bool _allowDragging = true;
    private double _thickness = 2.0;
    private SolidColorBrush _brush = Brushes.Black;
    private bool _displayLabel = true;

    public TimeMarker()
    {
    }

    /// <summary>
    /// Entries are read in any order and unknown names are skipped. Time is assigned after the loop
    /// so that a "time_offset" entry stored after "time" can still be applied.
    /// </summary>
    public TimeMarker(SerializationInfo info, StreamingContext context)
    {
      DateTime dateTime = new DateTime();
      // This stays empty when there is no "time_offset" entry, and the stored time is then used
      // unchanged; with no "time" entry either, the default DateTime is used.
      TimeSpan? nullable = new TimeSpan?();
      foreach (SerializationEntry serializationEntry in info)
      {
        switch (serializationEntry.Name)
        {
          case "label":
            Label = info.GetString(serializationEntry.Name);
            continue;
          case "time":
            dateTime = info.GetDateTime(serializationEntry.Name);
            continue;
          case "labelPosition":
            LabelPosition = (GraphLineLabelPosition) info.GetValue(serializationEntry.Name, typeof (GraphLineLabelPosition));
            continue;
          case "time_offset":
            nullable = new TimeSpan?((TimeSpan) info.GetValue(serializationEntry.Name, typeof (TimeSpan)));
            continue;
          default:
            continue;
        }
      }
      if (nullable.HasValue)
        dateTime = dateTime.ToActualLocalTime(nullable.Value);
      // Assigning through the property raises the change notifications, but no TimeChanged
      // subscriber can exist yet inside the constructor.
      Time = dateTime;
    }

    public string Label
    {
      get
      {
        return _label;
      }
      set
      {
        if (_label.Equals(value))
          return;
        _label = value;
        // Notification names are lowercase and match the serialization keys, not the property
        // names.
        OnPropertyChanged("label");
      }
    }

    public GraphLineLabelPosition LabelPosition
    {
      get
      {
        return _labelPosition;
      }
      set
      {
        if (_labelPosition.Equals(value))
          return;
        _labelPosition = value;
        OnPropertyChanged("labelPosition");
      }
    }

    public bool IsVisible
    {
      get
      {
        return _isVisible;
      }
      set
      {
        if (_isVisible.Equals(value))
          return;
        _isVisible = value;
        OnPropertyChanged("isVisible");
      }
    }

    public bool AllowDragging
    {
      get
      {
        return _allowDragging;
      }
      set
      {
        if (_allowDragging.Equals(value))
          return;
        _allowDragging = value;
        OnPropertyChanged("allowDragging");
      }
    }

    public double Thickness
    {
      get
      {
        return _thickness;
      }
      set
      {
        if (_thickness.Equals(value))
          return;
        _thickness = value;
        OnPropertyChanged("thickness");
      }
    }

    public SolidColorBrush Brush
    {
      get
      {
        return _brush;
      }
      set
      {
        if (_brush.Equals(value))
          return;
        _brush = value;
        OnPropertyChanged("brush");
      }
    }

    public bool DisplayLabel
    {
      get
      {
        return _displayLabel;
      }
      set
      {
        if (_displayLabel.Equals(value))
          return;
        _displayLabel = value;
        OnPropertyChanged("displayLabel");
      }
    }

    public bool DisplayTime
    {
      get
      {
        return _displayTime;
      }
      set
      {
        if (_displayTime.Equals(value))
          return;
        _displayTime = value;
        OnPropertyChanged("displayTime");
      }
    }

    public DateTime Time
    {
      get
      {
        return _time;
      }
      set
      {
        // Comparing in UTC means the same instant given with a different Kind is not a change. For
        // example, 10:00 local and its UTC equivalent are equal here and nothing is raised.
        // Unspecified values are treated as local by ToUniversalTime.
        if (_time.ToUniversalTime().Equals(value.ToUniversalTime()))
          return;
        _time = value;
        // TimeChanged is raised before the "time" notification and carries the new _time.
        OnTimeChanged();
        OnPropertyChanged("time");
      }
    }

    public event MarkerTimeChangedEventHandler TimeChanged;

    private void OnTimeChanged()
    {
      // Copying the delegate to a local keeps an unsubscribe between the check and the call from
      // leaving it null.
      MarkerTimeChangedEventHandler timeChanged = TimeChanged;
      if (timeChanged == null)
        return;
      timeChanged(this, new MarkerTimeChangedEventArgs(_time));
    }

    /// <summary>
    /// This raises the "time" notification with no change of value, so bindings read Time again.
    /// </summary>
    public void RefreshTime()
    {
      OnPropertyChanged("time");
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("label", Label);
      info.AddValue("time", Time);
      // When the position is Start it is not written, and reading then leaves LabelPosition at its
      // field default.
      if (LabelPosition != GraphLineLabelPosition.Start)
        info.AddValue("labelPosition", LabelPosition);
      // DateTimeOffset gives a zero offset for a Utc time and the local offset for a Local or
      // Unspecified one.
      info.AddValue("time_offset", new DateTimeOffset(Time).Offset);
    }
  }
}
