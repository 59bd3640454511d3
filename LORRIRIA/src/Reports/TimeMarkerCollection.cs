using VelleNix.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Media;
using MTCommon;
using LORRIRIA.Properties;
using Microsoft.Research.DynamicDataDisplay;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// Class to represent a collection of time markers in a report plot.
    /// </summary>
    [Serializable]
    public sealed class TimeMarkerCollection : NotifyPropertyChangedBase, IComparable, ISerializable, IDisposable
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TimeMarkerCollection"/> class.
        /// </summary>
        public TimeMarkerCollection()
        {
            // The deserialization constructor chains to this one, so restored markers also go
            // through Markers_CollectionChanged. Dispose detaches the handler again.
            Markers.CollectionChanged += Markers_CollectionChanged;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeMarkerCollection"/> class.
        /// This constructor is for serialization purposes only.
        /// </summary>
        /// <param name="info">info</param>
        /// <param name="context">context</param>
        public TimeMarkerCollection(SerializationInfo info, StreamingContext context) : this()
        {
            // Only the names listed below are read. Any other entry is ignored and its field keeps
            // its default.
            var siEnum = info.GetEnumerator();
            while (siEnum.MoveNext())
            {
                var si = siEnum.Current;
                switch (si.Name)
                {
                    case "Name":
                        Name = info.GetString(si.Name);
                        break;
                    case "IsVisible":
                        // Setting group values here pushes them to no marker yet, because Markers
                        // is still empty. Markers pick up these values when OnDeserialized adds
                        // them.
                        IsVisible = info.GetBoolean(si.Name);
                        break;
                    case "Thickness":
                        Thickness = info.GetDouble(si.Name);
                        break;
                    case "AllowDragging":
                        AllowDragging = info.GetBoolean(si.Name);
                        break;
                    case "DisplayLabel":
                        DisplayLabel = info.GetBoolean(si.Name);
                        break;
                    case "DisplayTime":
                        DisplayTime = info.GetBoolean(si.Name);
                        break;
                    case "Time Markers":
                        // The markers are held back instead of added now. The array's elements may
                        // not be fully restored while this constructor runs.
                        _tempMarkers = (TimeMarker[])
                            info.GetValue(si.Name, typeof(TimeMarker[]));
                        break;
                    case "Brush Color":
                        // The colour was written as a 32-bit integer by ToRgba32. A new brush is
                        // built from it, so the restored brush is not shared with any other
                        // instance.
                        Brush = new SolidColorBrush(ColorHelper.FromRgba32((Int32)info.GetInt32(si.Name)));
                        break;
                }
            }
        }
        #endregion
        #region Fields
        private string _name = LineManagementRes.TimeMarkerCollectionDefaultText;
        private bool _isVisible = true;
        private bool _allowDragging = true;
        private double _thickness = 2.0;
        private SolidColorBrush _brush = Brushes.Black;
        private bool _displayLabel = true;
        private bool _displayTime;
        private readonly ObservableCollection<TimeMarker> _markers = new ObservableCollection<TimeMarker>();
        private IEnumerable<TimeMarker> _tempMarkers;
        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets the name of the time marker collection e.g. to display in the user interface.
        /// </summary>
        public string Name 
        { 
            get { return _name; }
            set
            {
                if (_name.Equals(value)) return;
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the time markers in this collection should 
        /// be displayed in the plot.
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible.Equals(value)) return;
                _isVisible = value;
                OnPropertyChanged("IsVisible");
                // The group value overwrites each marker's own value, so a per-marker setting does
                // not survive a change to the group. The same applies to the setters below.
                foreach (var m in _markers)
                    m.IsVisible = _isVisible;
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether to allow dragging of time markers in this collection
        /// at runtime.
        /// </summary>
        public bool AllowDragging
        {
            get { return _allowDragging; }
            set
            {
                if (_allowDragging.Equals(value)) return;
                _allowDragging = value;
                OnPropertyChanged("AllowDragging");
                foreach (var m in _markers)
                    m.AllowDragging = _allowDragging;
            }
        }

        /// <summary>
        /// Gets or sets the thickness of the time markers in this collection.
        /// </summary>
        public double Thickness
        {
            get { return _thickness; }
            set
            {
                if (_thickness.Equals(value)) return;
                _thickness = value;
                OnPropertyChanged("Thickness");
                foreach (var m in _markers)
                    m.Thickness = _thickness;
            }
        }

        /// <summary>
        /// Gets or sets the brush that paints the time markers in this collection.
        /// </summary>
        public SolidColorBrush Brush
        {
            get { return _brush; }
            set
            {
                // Equality is by reference. Every marker ends up holding this same brush instance.
                if (_brush.Equals(value)) return;
                _brush = value;
                OnPropertyChanged("Brush");
                foreach (var m in _markers)
                    m.Brush = _brush;
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether to display labels for the time markers in this collection.
        /// </summary>
        public bool DisplayLabel
        {
            get { return _displayLabel; }
            set
            {
                if (_displayLabel.Equals(value)) return;
                _displayLabel = value;
                OnPropertyChanged("DisplayLabel");
                foreach (var m in _markers)
                    m.DisplayLabel = _displayLabel;
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether to display time for the time markers in this collection.
        /// </summary>
        public bool DisplayTime
        {
            get { return _displayTime; }
            set
            {
                if (_displayTime.Equals(value)) return;
                _displayTime = value;
                OnPropertyChanged("DisplayTime");
                foreach (var m in _markers)
                    m.DisplayTime = _displayTime;
            }
        }

        /// <summary>
        /// Gets the time markers in this collection.
        /// </summary>
        public ObservableCollection<TimeMarker> Markers 
        { 
            get { return _markers; } 
        }
        #endregion

        #region Methods

        /// <summary>
        /// Handles the marker collection changed event to update the event handling.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void Markers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // NewItems is null for Remove and Reset, so only added or replaced markers are
            // touched. Removed markers keep the group values they last had.
            if (e.NewItems != null)
            {
                foreach (TimeMarker m in e.NewItems)
                {
                    // Only the shared display settings are copied. Label, LabelPosition and Time
                    // stay as they were on the marker.
                    m.AllowDragging = AllowDragging;
                    m.Brush = Brush;
                    m.DisplayLabel = DisplayLabel;
                    m.DisplayTime = DisplayTime;
                    m.IsVisible = IsVisible;
                    m.Thickness = Thickness;
                }
            }
        }

        /// <summary>
        /// Refreshes the <see cref="TimeMarker.Time"/> of all markers in this collection
        /// to make sure the bindings are still valid after changing Time Output mode.
        /// </summary>
        public void RefreshTime()
        {
            //update all markers in the collection
            foreach (var m in Markers)
                m.RefreshTime();
        }

        /// <summary>
        /// Anything that is not a TimeMarkerCollection, including null, returns -1. Collections are
        /// ordered by Name using culture-sensitive string comparison.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is TimeMarkerCollection c))
            {
                return -1;
            }

            return Name.CompareTo(c.Name);
        }

        /// <summary>
        /// Restores the time markers after deserialization.
        /// </summary>
        /// <param name="context">context</param>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            // This runs after the whole graph is restored. Adding through Markers raises
            // CollectionChanged, so each marker takes the group settings read in the constructor.
            if (_tempMarkers != null)
            {
                foreach (var m in _tempMarkers)
                    Markers.Add(m);
                // Cleared so the restored array is not kept alongside Markers.
                _tempMarkers = null;
            }
        }

        #region ISerializable
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", Name);
            info.AddValue("IsVisible", IsVisible);
            info.AddValue("AllowDragging", AllowDragging);
            info.AddValue("Thickness", Thickness);
            // Only the brush colour is saved, not the brush object itself.
            info.AddValue("Brush Color", ColorHelper.ToRgba32(Brush.Color));
            info.AddValue("DisplayLabel", DisplayLabel);
            info.AddValue("DisplayTime", DisplayTime);
            // ToArray takes a snapshot as TimeMarker[], matching the cast in the deserialization
            // constructor.
            info.AddValue("Time Markers", Markers.ToArray());
        }
        #endregion

        public void Dispose()
        {
            // After this call, markers added to the collection no longer receive the group
            // settings.
            Markers.CollectionChanged -= Markers_CollectionChanged;
        }
        #endregion
    }
}
