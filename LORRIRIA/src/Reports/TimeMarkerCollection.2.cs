/*
 * Groups TimeMarker objects under one set of shared display settings (name, visibility, dragging,
 * thickness, brush, label and time display) and keeps every marker in step with them. Each setter
 * pushes its new value to all current markers, and the Markers collection-changed handler copies
 * the current settings onto markers as they are added. Custom ISerializable support writes the
 * settings plus a marker array. On load the settings are restored first and the markers are added
 * afterwards in OnDeserialized, so they pick up those settings. Dispose detaches the handler.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Media;
using MTCommon;
using LORRIRIA.Properties;
using Microsoft.Research.DynamicDataDisplay;
using System.Collections.Generic;

namespace LORRIRIA.Reports
{
    [Serializable]
    public sealed class TimeMarkerCollection : NotifyPropertyChangedBase, IComparable, ISerializable, IDisposable
    {
        #region Constructors

        public TimeMarkerCollection()
        {
            // Subscribing here, with the deserialization constructor chaining to this one, means
            // markers added by any path receive the collection's settings until Dispose detaches
            // the handler.
            Markers.CollectionChanged += Markers_CollectionChanged;
        }

        //Deserialization Constructor
        public TimeMarkerCollection(SerializationInfo info, StreamingContext context)
            : this()
        {
            // Entries are matched by name, so their order does not matter, and a missing entry
            // leaves the field's default; for example, Thickness stays 2 if absent.
            foreach (SerializationEntry entry in info)
            {
                switch (entry.Name)
                {
                    case "Name":
                        Name = info.GetString(entry.Name);
                        break;
                    case "IsVisible":
                        IsVisible = info.GetBoolean(entry.Name);
                        break;
                    case "AllowDragging":
                        AllowDragging = info.GetBoolean(entry.Name);
                        break;
                    case "Thickness":
                        Thickness = info.GetDouble(entry.Name);
                        break;
                    case "DisplayLabel":
                        DisplayLabel = info.GetBoolean(entry.Name);
                        break;
                    case "DisplayTime":
                        DisplayTime = info.GetBoolean(entry.Name);
                        break;
                    default:
                        // The marker array and brush colour use keys from gb.A, the same calls
                        // GetObjectData writes with. Markers are only parked in _tempMarkers here
                        // and added later in OnDeserialized. The colour is rebuilt from the int
                        // written by ColorHelper.ToRgba32 into a new brush.
                        if (entry.Name == global::gb.A(1023780390))
                            _tempMarkers = (TimeMarker[])info.GetValue(entry.Name, typeof(TimeMarker[]));
                        else if (entry.Name == global::gb.A(1023765330))
                            Brush = new SolidColorBrush(ColorHelper.FromRgba32(info.GetInt32(entry.Name)));
                        break;
                }
            }
        }

        #endregion

        #region Properties

        public string Name
        {
            get { return _name; }
            set
            {
                // Returning early on an unchanged value avoids a redundant PropertyChanged
                // notification; the other setters follow the same pattern.
                if (_name.Equals(value))
                    return;

                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible.Equals(value))
                    return;

                _isVisible = value;
                OnPropertyChanged("IsVisible");

                // After notifying, the value is copied to every marker so the whole group shows or
                // hides together; markers added later get it from Markers_CollectionChanged.
                foreach (var marker in _markers)
                    marker.IsVisible = _isVisible;
            }
        }

        public bool AllowDragging
        {
            get { return _allowDragging; }
            set
            {
                if (_allowDragging.Equals(value))
                    return;

                _allowDragging = value;
                OnPropertyChanged("AllowDragging");

                foreach (var marker in _markers)
                    marker.AllowDragging = _allowDragging;
            }
        }

        public double Thickness
        {
            get { return _thickness; }
            set
            {
                if (_thickness.Equals(value))
                    return;

                _thickness = value;
                OnPropertyChanged("Thickness");

                foreach (var marker in _markers)
                    marker.Thickness = _thickness;
            }
        }

        public SolidColorBrush Brush
        {
            get { return _brush; }
            set
            {
                // Equality here is by brush object, not by colour, so assigning a new brush of the
                // same colour still updates all markers.
                if (_brush.Equals(value))
                    return;

                _brush = value;
                OnPropertyChanged("Brush");

                foreach (var marker in _markers)
                    marker.Brush = _brush;
            }
        }

        public bool DisplayLabel
        {
            get { return _displayLabel; }
            set
            {
                if (_displayLabel.Equals(value))
                    return;

                _displayLabel = value;
                OnPropertyChanged("DisplayLabel");

                foreach (var marker in _markers)
                    marker.DisplayLabel = _displayLabel;
            }
        }

        public bool DisplayTime
        {
            get { return _displayTime; }

            set
            {
                if (_displayTime.Equals(value))
                    return;

                _displayTime = value;
                OnPropertyChanged("DisplayTime");

                foreach (var marker in _markers)
                    marker.DisplayTime = _displayTime;
            }
        }

        /// <summary>
        /// Only a getter is exposed and the backing field is readonly, so the handler attached in
        /// the constructor stays on this one collection for the object's lifetime.
        /// </summary>
        public ObservableCollection<TimeMarker> Markers
        {
            get { return _markers; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Only added items are handled: removed markers keep whatever settings they had, and a
        /// Reset such as Clear carries no NewItems, so nothing is applied. Each new marker gets all
        /// six shared settings, overriding any it already had.
        /// </summary>
        void Markers_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (TimeMarker marker in e.NewItems)
                {
                    marker.AllowDragging = AllowDragging;
                    marker.Brush = Brush;
                    marker.DisplayLabel = DisplayLabel;
                    marker.DisplayTime = DisplayTime;
                    marker.IsVisible = IsVisible;
                    marker.Thickness = Thickness;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Asks each marker to recompute its own time; the collection holds no time value itself.
        /// </summary>
        public void RefreshTime()
        {
            foreach (TimeMarker marker in Markers)
            {
                marker.RefreshTime();
            }
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Anything that is not a TimeMarkerCollection, including null, sorts as -1. Otherwise
        /// order follows string.CompareTo on the names; for example, "Alpha" against "Beta" gives a
        /// negative result.
        /// </summary>
        public int CompareTo(object obj)
        {
            var collection = obj as TimeMarkerCollection;
            return collection == null ? -1 : Name.CompareTo(collection.Name);
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Runs after the whole graph is deserialized. Adding the parked markers now raises
        /// CollectionChanged, which stamps the settings already restored in the constructor onto
        /// each one, and then the temporary array is released.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            if (_tempMarkers != null)
            {
                foreach (TimeMarker marker in _tempMarkers)
                {
                    Markers.Add(marker);
                }

                _tempMarkers = null;
            }
        }

        /// <summary>
        /// Writes every shared setting plus the markers as an array. The brush is reduced to its
        /// colour as an int, so other brush properties such as Opacity do not survive a round trip.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", Name);
            info.AddValue("IsVisible", IsVisible);
            info.AddValue("AllowDragging", AllowDragging);
            info.AddValue("Thickness", Thickness);
            info.AddValue(global::gb.A(1023765330), ColorHelper.ToRgba32(Brush.Color));
            info.AddValue("DisplayLabel", DisplayLabel);
            info.AddValue("DisplayTime", DisplayTime);
            info.AddValue(global::gb.A(1023780390), Markers.ToArray());
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// After this, markers added to Markers no longer receive the shared settings, though the
        /// setters still push changes to existing markers.
        /// </summary>
        public void Dispose()
        {
            Markers.CollectionChanged -= Markers_CollectionChanged;
        }

        #endregion

        #region Data

        /// <summary>
        /// Holds the deserialized marker array only between the constructor and OnDeserialized; it
        /// is null otherwise.
        /// </summary>
        private IEnumerable<TimeMarker> _tempMarkers;
        /// <summary>
        /// Defaults are time display off, the other flags on, thickness 2 and a black brush;
        /// markers added before any setter runs receive these.
        /// </summary>
        private bool _displayTime;
        private string _name = LineManagementRes.TimeMarkerCollectionDefaultText;
        private bool _isVisible = true;
        private bool _allowDragging = true;
        private double _thickness = 2D;
        private SolidColorBrush _brush = Brushes.Black;
        private bool _displayLabel = true;
        private readonly ObservableCollection<TimeMarker> _markers = new ObservableCollection<TimeMarker>();

        #endregion
    }
}
