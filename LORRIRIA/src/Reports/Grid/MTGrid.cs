namespace LORRIRIA.Reports.Grid
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using VelleNix;
    using ObdaLio;
    using LORRIRIA.Reports.Alarms;
    using MTCommon.Extensions;
    using LORRIRIA.Helper_Classes;
    using LORRIRIA.Properties;
    using LORRIRIA.Reports.DSViewStates;
    using get = Properties.Resources;
    
    #endregion
    /// <summary>
    /// Details of a grid that can be displayed and manipulated
    /// </summary>
    [Serializable]
    public class MTGrid : MTReport, ISerializable
    {
        private bool _isScrollPending;

        /// <summary>
        /// Collection of all the rows
        /// </summary>
        private ObservableCollection<MTGridRow> _List;

        /// <summary>
        /// Observer to watch date range change events.
        /// </summary>
        private PropertyObserver<DateRangeViewModel> _DateRangeObserver;
        
        /// <summary>
        /// Main element to display time values.
        /// </summary>
        private MTDataGrid _Grid;

        /// <summary>
        /// Value columns, one per view.
        /// </summary>
        private List<TaggableDataGridTextColumn> DisplayIndices = new List<TaggableDataGridTextColumn>();

        #region Column Visibility Position

        /// <summary>
        /// Value to toggle the number column
        /// </summary>
        private bool _ColVisibleNumber = false;

        /// <summary>
        /// Value to toggle the delta column
        /// </summary>
        private bool _ColVisibleDelta = true;
        
        /// <summary>
        /// Value to toggle the date column
        /// </summary>
        private bool _ColVisibleDate = true;

        /// <summary>
        /// Value to toggle the time column
        /// </summary>
        private bool _ColVisibleTime = true;

        /// <summary>
        /// Value to toggle the time zone column
        /// </summary>
        private bool _ColVisibleTimeZone = true;

        /// <summary>
        /// Value to toggle the alarms column
        /// </summary>
        private bool _ColVisibleAlarms = Settings.Default.DisplayAlarmsColumnInDataTable;

        /// <summary>
        /// Default width.
        /// </summary>
        private const int DEFAULT_COLUMN_WIDTH = 100;

        /// <summary>
        /// Width number column
        /// </summary>
        private int _ColWidthNumber = DEFAULT_COLUMN_WIDTH;

        /// <summary>
        /// Width for date column
        /// </summary>
        private int _ColWidthDate = DEFAULT_COLUMN_WIDTH;

        /// <summary>
        /// Width for delta column
        /// </summary>
        private int _ColWidthDelta = DEFAULT_COLUMN_WIDTH;

        /// <summary>
        /// Width for time column
        /// </summary>
        private int _ColWidthTime = DEFAULT_COLUMN_WIDTH;

        /// <summary>
        /// Width for time zone column
        /// </summary>
        private int _ColWidthTimeZone = DEFAULT_COLUMN_WIDTH;

        /// <summary>
        /// Width for alarms column
        /// </summary>
        private int _ColWidthAlarms = DEFAULT_COLUMN_WIDTH;

        /// <summary>
        /// Location for number column
        /// </summary>
        private int _ColLocationNumber = 0;

        /// <summary>
        /// Location for time column
        /// </summary>
        private int _ColLocationTime = 2;

        /// <summary>
        /// Location for date column
        /// </summary>
        private int _ColLocationDate = 1;

        /// <summary>
        /// Location for time zone column
        /// </summary>
        private int _ColLocationTimeZone = 3;

        /// <summary>
        /// Location for delta column
        /// </summary>
        private int _ColLocationDelta = 4;

        /// <summary>
        /// Location for alarms column
        /// </summary>
        private int _ColLocationAlarms = 5;

        #endregion

        #region Serialization Variables

        /// <summary>
        /// Temporary storage of the column widths so the column can be fully created before they are applied.
        /// </summary>
        private int[] tempColumnWidths;

        /// <summary>
        /// Temporary storage of the column locations so the column can be fully created before they are applied.
        /// </summary>
        private int[] tempColumnLocations;

        /// <summary>
        /// Column widths data key
        /// </summary>
        private const string DATA_COLUMN_WIDTHS = "ColumnWidths";

        /// <summary>
        /// Column width for number column data key
        /// </summary>
        private const string COLUMN_WIDTH_NUMBER = "ColWidthNumber";

        /// <summary>
        /// Column width for date column data key
        /// </summary>
        private const string COLUMN_WIDTH_DATE = "ColWidthDate";

        /// <summary>
        /// Column width for time column data key
        /// </summary>
        private const string COLUMN_WIDTH_TIME = "ColWidthTime";

        /// <summary>
        /// Column width for time zone column data key
        /// </summary>
        private const string COLUMN_WIDTH_TIMEZONE = "ColWidthTimeZone";

        /// <summary>
        /// Column width for delta column data key
        /// </summary>
        private const string COLUMN_WIDTH_DELTA = "ColWidthDelta";

        /// <summary>
        /// Column width for alarms column data key
        /// </summary>
        private const string COLUMN_WIDTH_ALARMS = "ColWidthAlarms";

        /// <summary>
        /// Column visible for number column data key
        /// </summary>
        private const string COLUMN_VISIBILE_NUMBER = "ColVisibleNumber";

        /// <summary>
        /// Column visible for date column data key
        /// </summary>
        private const string COLUMN_VISIBILE_DATE = "ColVisibleDate";

        /// <summary>
        /// Column visible for time column data key
        /// </summary>
        private const string COLUMN_VISIBILE_TIME = "ColVisibleTime";

        /// <summary>
        /// Column visible for time zone column data key
        /// </summary>
        private const string COLUMN_VISIBILE_TIMEZONE = "ColVisibleTimeZone";

        /// <summary>
        /// Column visible for delta column data key
        /// </summary>
        private const string COLUMN_VISIBILE_DELTA = "ColVisibleDelta";

        /// <summary>
        /// Column visible for alarms column data key
        /// </summary>
        private const string COLUMN_VISIBLE_ALARMS = "ColVisibleAlarms";

        /// <summary>
        /// Column location for number column data key
        /// </summary>
        private const string COLUMN_LOCATION_NUMBER = "ColLocationNumber";

        /// <summary>
        /// Column location for date column data key 
        /// </summary>
        private const string COLUMN_LOCATION_DATE = "ColLocationDate";

        /// <summary>
        /// Column location for time column data key
        /// </summary>
        private const string COLUMN_LOCATION_TIME = "ColLocationTime";

        /// <summary>
        /// Column location for time zone column data key 
        /// </summary>
        private const string COLUMN_LOCATION_TIMEZONE = "ColLocationTimeZone";

        /// <summary>
        /// Column location for delta column data key
        /// </summary>
        private const string COLUMN_LOCATION_DELTA = "ColLocationDelta";

        /// <summary>
        /// Column location for alarms column data key
        /// </summary>
        private const string COLUMN_LOCATION_ALARMS = "ColLocationAlarms";

        /// <summary>
        /// Column locations data key
        /// </summary>
        private const string DATA_COLUMN_LOCATIONS = "ColumnLocations";

        #region MTGrid(bool) Constructor Overload

        /// <summary>
        /// Constructor overload that doesn't call Children.CollectionChanged +=...'s'
        /// </summary>
        /// <param name="childrenInitialized">Has the Children.CollectionChanged += handlers already been performed?</param>
        private MTGrid(bool childrenInitialized)
        {
            if (UserDefaultTitle)
            {
                this._title = get.UntitledGrid;
            }

            this.List = new ObservableCollection<MTGridRow>();
            this.Grid = this.CreateDataGrid();
            // Visibility changes complete scrolls that were deferred while the grid was collapsed.
            this.Grid.IsVisibleChanged += this.Grid_IsVisibleChanged;
            if (!childrenInitialized)
            {
                // The observer is registered only when the caller has not already set up the
                // children handlers, to avoid duplicate date-range handlers.
                this.InitializeTimesliceObserver();
            }
        }

        #endregion

        #endregion

        #region Constructor
        
        /// <summary>
        /// A new, empty grid.
        /// </summary>
        public MTGrid()
            : this(false)
        {
        }

        /// <summary>
        /// A grid of the given report's views, cooling flags and time markers, or an empty grid
        /// when there is no report.
        /// </summary>
        public MTGrid(MTReport baseReport)
            : this(baseReport != null)
        {
            if (baseReport != null)
            {
                Children = baseReport.Children;
                CoolingFlags = baseReport.CoolingFlags;
                TimeMarkerCollections = baseReport.TimeMarkerCollections;
                IsReadOnly = baseReport.IsReadOnly;
                // The date range observed is the one of the children just taken over. Their
                // columns were added through ViewStateAdded when Children was assigned.
                this.InitializeTimesliceObserver();
                // A read-only copy starts unmodified.
                if (IsReadOnly)
                {
                    Modified = false;
                }
            }
        }

        /// <summary>
        /// A grid of the dataset's enabled channels.
        /// </summary>
        public MTGrid(Dataset dataset)
            : this(false)
        {
            this.AddDataset(dataset);
        }

        /// <summary>
        /// Deserialize the from saved data.
        /// </summary>
        /// <param name="info">A serialized data.</param>
        /// <param name="ctxt">A serialization stream.</param>
        public MTGrid(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
            List = new ObservableCollection<MTGridRow>();

            Grid = CreateDataGrid();
            // Saved data is read by version threshold. Older files lack the later keys, and those
            // fields keep their initializer defaults. Keys for newer columns must only be read
            // under a higher version check.
            if (DeserializationVersion > 0)
            {
                // The value-column widths and order are only staged here. The columns do not exist
                // yet and are applied in OnDeserialization.
                tempColumnWidths = (int[]) info.GetValue(DATA_COLUMN_WIDTHS, typeof (int[]));
                tempColumnLocations = (int[]) info.GetValue(DATA_COLUMN_LOCATIONS, typeof (int[]));
                ColWidthDate = info.GetInt32(COLUMN_WIDTH_DATE);
                ColWidthTime = info.GetInt32(COLUMN_WIDTH_TIME);
                ColWidthDelta = info.GetInt32(COLUMN_WIDTH_DELTA);
                ColVisibleDate = info.GetBoolean(COLUMN_VISIBILE_DATE);
                ColVisibleTime = info.GetBoolean(COLUMN_VISIBILE_TIME);
                ColVisibleDelta = info.GetBoolean(COLUMN_VISIBILE_DELTA);
            }
            if (DeserializationVersion > 2)
            {
                ColWidthTimeZone = info.GetInt32(COLUMN_WIDTH_TIMEZONE);
                ColVisibleTimeZone = info.GetBoolean(COLUMN_VISIBILE_TIMEZONE);
            }
            if (DeserializationVersion > 4)
            {
                ColVisibleNumber = info.GetBoolean(COLUMN_VISIBILE_NUMBER);
                ColWidthNumber = info.GetInt32(COLUMN_WIDTH_NUMBER);
                ColLocationNumber = info.GetInt32(COLUMN_LOCATION_NUMBER);
                ColLocationDate = info.GetInt32(COLUMN_LOCATION_DATE);
                ColLocationTime = info.GetInt32(COLUMN_LOCATION_TIME);
                ColLocationTimeZone = info.GetInt32(COLUMN_LOCATION_TIMEZONE);
                ColLocationDelta = info.GetInt32(COLUMN_LOCATION_DELTA);
            }
            if (DeserializationVersion > 7)
            {
                ColVisibleAlarms = info.GetBoolean(COLUMN_VISIBLE_ALARMS);
                ColWidthAlarms = info.GetInt32(COLUMN_WIDTH_ALARMS);
                ColLocationAlarms = info.GetInt32(COLUMN_LOCATION_ALARMS);
            }
        }

        /// <summary>
        /// Initialize timeslice watchers.
        /// </summary>
        private void InitializeTimesliceObserver()
        {
            // Changing the start, the end, or whether the range is active reapplies row filtering
            // and then updates the time delta, in that order, because the delta range is read from
            // the rows shown.
            _DateRangeObserver = new PropertyObserver<DateRangeViewModel>(Children.DateRangeVM)
                .RegisterHandler(n => n.StartDate, n =>
                {
                    UpdateVisibility();
                    UpdateTimeDelta();
                })
                .RegisterHandler(n => n.EndDate, n =>
                {
                    UpdateVisibility();
                    UpdateTimeDelta();
                })
                .RegisterHandler(n => n.Visible, n =>
                {
                    UpdateVisibility();
                    UpdateTimeDelta();
                });
        }

        #endregion

        #region Properties

        /// <summary>
        /// Collection of all the rows
        /// </summary>
        public ObservableCollection<MTGridRow> List
        {
            get { return this._List; }
            
            set
            {
                if (value == this._List)
                {
                    return;
                }
                
                this._List = value;
                this.OnPropertyChanged("List");
            }
        }

        /// <summary>
        /// Display as the DataGrid.
        /// </summary>
        public override object Content
        {
            get { return this.Grid; }
        }
        
        /// <summary>
        /// Gets or sets the DataGrid storing the information to display
        /// </summary>
        public MTDataGrid Grid
        {
            get { return this._Grid; }
            
            private set { this._Grid = value; }
        }

        /// <summary>
        /// Gets the Type of this Report in Enum values
        /// </summary>
        public override ReportType Type
        {
            get
            {
                return ReportType.Grid;
            }
        }

        /// <summary>
        /// Gets or sets the visibilty value of the number column
        /// </summary>
        public bool ColVisibleNumber
        {
            get { return this._ColVisibleNumber; }
            
            set
            {
                if (value == this._ColVisibleNumber)
                {
                    return;
                }
                
                this._ColVisibleNumber = value;
                this.OnPropertyChanged("ColVisibleNumber");
                this.UpdateLastUser();
            }
        }

        /// <summary>
        /// Gets or sets the visibilty value of the delta column
        /// </summary>
        public bool ColVisibleDelta
        {
            get { return this._ColVisibleDelta; }
            
            set
            {
                if (value == this._ColVisibleDelta)
                {
                    return;
                }
                
                this._ColVisibleDelta = value;
                this.OnPropertyChanged("ColVisibleDelta");
                this.UpdateLastUser();
            }
        }

        /// <summary>
        /// Gets or sets the visibilty value of the date column
        /// </summary>
        public bool ColVisibleDate
        {
            get { return this._ColVisibleDate; }
            
            set
            {
                if (value == this._ColVisibleDate)
                {
                    return;
                }
                
                this._ColVisibleDate = value;
                this.OnPropertyChanged("ColVisibleDate");
                this.UpdateLastUser();
            }
        }

        /// <summary>
        /// Gets or sets the visibilty value of the time column
        /// </summary>
        public bool ColVisibleTime
        {
            get { return this._ColVisibleTime; }
            
            set
            {
                if (value == this._ColVisibleTime)
                {
                    return;
                }
                
                this._ColVisibleTime = value;
                this.OnPropertyChanged("ColVisibleTime");
                this.UpdateLastUser();
            }
        }

        /// <summary>
        /// Gets or sets the visibilty value of the time zone column
        /// </summary>
        public bool ColVisibleTimeZone
        {
            get { return _ColVisibleTimeZone; }
            set
            {
                if (value == _ColVisibleTimeZone)
                {
                    return;
                }

                _ColVisibleTimeZone = value;
                OnPropertyChanged("ColVisibleTimeZone");
                UpdateLastUser();
            }
        }
        
        /// <summary>
        /// Gets or sets the visibilty value of the alarms column.
        /// </summary>
        public bool ColVisibleAlarms
        {
            get { return this._ColVisibleAlarms; }
            set
            {
                if (value == this._ColVisibleAlarms)
                {
                    return;
                }

                this._ColVisibleAlarms = value;
                this.OnPropertyChanged("ColVisibleAlarms");
                this.UpdateLastUser();
            }
        }

        /// <summary>
        /// Gets or sets the width value of the number column
        /// </summary>
        public int ColWidthNumber
        {
            get { return this._ColWidthNumber; }
            
            set
            {
                if (value == this._ColWidthNumber)
                {
                    return;
                }
                
                this._ColWidthNumber = value;
                this.OnPropertyChanged("ColWidthNumber");
                this.UpdateLastUser();
            }
        }

        /// <summary>
        /// Gets or sets the width value of the date column
        /// </summary>
        public int ColWidthDate
        {
            get { return this._ColWidthDate; }
            
            set
            {
                if (value == this._ColWidthDate)
                {
                    return;
                }
                
                this._ColWidthDate = value;
                this.OnPropertyChanged("ColWidthDate");
                this.UpdateLastUser();
            }
        }

        /// <summary>
        /// Gets or sets the width value of the delta column
        /// </summary>
        public int ColWidthDelta
        {
            get { return this._ColWidthDelta; }
            
            set
            {
                if (value == this._ColWidthDelta)
                {
                    return;
                }
                
                this._ColWidthDelta = value;
                this.OnPropertyChanged("ColWidthDelta");
                this.UpdateLastUser();
            }
        }

        /// <summary>
        /// Gets or sets the width value of the time column
        /// </summary>
        public int ColWidthTime
        {
            get { return this._ColWidthTime; }
            
            set
            {
                if (value == this._ColWidthTime)
                {
                    return;
                }
                
                this._ColWidthTime = value;
                this.OnPropertyChanged("ColWidthTime");
                this.UpdateLastUser();
            }
        }

        /// <summary>
        /// Gets or sets the width value of the time zone column
        /// </summary>
        public int ColWidthTimeZone
        {
            get { return this._ColWidthTimeZone; }
            
            set
            {
                if (value == this._ColWidthTimeZone)
                {
                    return;
                }
                
                this._ColWidthTimeZone = value;
                this.OnPropertyChanged("ColWidthTimeZone");
                this.UpdateLastUser();
            }
        }
        
        /// <summary>
        /// Gets or sets the width value of the alarms column.
        /// </summary>
        public int ColWidthAlarms
        {
            get { return this._ColWidthAlarms; }
            set
            {
                if (value == this._ColWidthAlarms)
                {
                    return;
                }

                this._ColWidthAlarms = value;
                this.OnPropertyChanged("ColWidthAlarms");
                this.UpdateLastUser();
            }
        }

        /// <summary>
        /// Gets or sets the location value of the number column
        /// </summary>
        public int ColLocationNumber
        {
            get { return this._ColLocationNumber; }
            
            set
            {
                if (this._ColLocationNumber.Equals(value))
                {
                    return;
                }
                
                this._ColLocationNumber = value;
                this.OnPropertyChanged("ColLocationNumber");
                this.UpdateLastUser();
            }
        }

        /// <summary>
        /// Gets or sets the location value of the date column
        /// </summary>
        public int ColLocationDate
        {
            get { return this._ColLocationDate; }
            
            set
            {
                if (this._ColLocationDate.Equals(value))
                {
                    return;
                }
                
                this._ColLocationDate = value;
                this.OnPropertyChanged("ColLocationDate");
                this.UpdateLastUser();
            }
        }

        /// <summary>
        /// Gets or sets the location value of the time column
        /// </summary>
        public int ColLocationTime
        {
            get { return this._ColLocationTime; }
            
            set
            {
                if (this._ColLocationTime.Equals(value))
                {
                    return;
                }

                this._ColLocationTime = value;
                this.OnPropertyChanged("ColLocationTime");
                this.UpdateLastUser();
            }
        }

        /// <summary>
        /// Gets or sets the location value of the time zone column
        /// </summary>
        public int ColLocationTimeZone
        {
            get { return this._ColLocationTimeZone; }
            
            set
            {
                if (this._ColLocationTimeZone.Equals(value))
                {
                    return;
                }
                
                this._ColLocationTimeZone = value;
                this.OnPropertyChanged("ColLocationTimeZone");
                this.UpdateLastUser();
            }
        }

        /// <summary>
        /// Gets or sets the location value of the delta column
        /// </summary>
        public int ColLocationDelta
        {
            get { return this._ColLocationDelta; }
            
            set
            {
                if (this._ColLocationDelta.Equals(value))
                {
                    return;
                }
                
                this._ColLocationDelta = value;
                this.OnPropertyChanged("ColLocationDelta");
                this.UpdateLastUser();
            }
        }
        
        /// <summary>
        /// Gets or sets the location value of the Alarms column
        /// </summary>
        public int ColLocationAlarms
        {
            get { return this._ColLocationAlarms; }
            set
            {
                if (value == this._ColLocationAlarms)
                {
                    return;
                }

                this._ColLocationAlarms = value;
                this.OnPropertyChanged("ColLocationAlarms");
                this.UpdateLastUser();
            }
        }

        #endregion

        #region Support Methods
        
        /// <summary>
        /// Ensures that a delayed scroll still occurs, if one was pending when the control got its dimensions (loaded).
        /// Fixes an issue where bookmarks cannot scroll if they are bookmarked while a grid is collapsed, and then expanded afterward.
        /// </summary>
        /// <param name="sender">Object that raised event.</param>
        /// <param name="e">Event arguments.</param>
        private void Grid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The pending scroll runs only once the grid is visible and still has a selection. The
            // flag stays set if the selection was cleared meanwhile.
            if (_isScrollPending && Grid != null && Grid.IsVisible && Grid.SelectedItem != null)
            {
                Grid.ScrollIntoView(Grid.SelectedItem);
                _isScrollPending = false;
            }
        }
        
        [OnDeserialized]
        private void OnDeserialization(StreamingContext ctxt)
        {
            // The observer watches the restored children's date range, which the report's own
            // OnDeserialized (run first) has put in place of the constructor's.
            InitializeTimesliceObserver();
            // Staged widths and positions are applied by index, up to the shorter of the column
            // count and the saved array length. Extra saved entries are ignored, and columns
            // without a saved entry keep their defaults.
            if (tempColumnWidths != null && tempColumnLocations != null)
            {
                for (int i = 0; i < Math.Min(DisplayIndices.Count, tempColumnWidths.Length); i++)
                {
                    DisplayIndices[i].Width = new DataGridLength(tempColumnWidths[i]);
                    DisplayIndices[i].DisplayIndex = tempColumnLocations[i];
                }
            }

            // Restoring column settings goes through setters that mark the report as changed.
            // Resetting Modified here means a freshly loaded report counts as unchanged.
            Modified = false;

            // The staged arrays are cleared so a later pass cannot apply stale layout.
            tempColumnWidths = null;
            tempColumnLocations = null;
        }

        #endregion

        #region Serialization methods

        /// <summary>
        /// Updates the grid when a view is added.
        /// </summary>
        /// <param name="addedViews">The view that was added.</param>
        protected override void ViewStateAdded(IList<ViewStateBase> addedViews)
        {
            base.ViewStateAdded(addedViews);
            this.AddSeries(addedViews);
        }

        /// <summary>
        /// Updates the grid when a view is removed.
        /// </summary>
        /// <param name="removedViews">The view that was removed.</param>
        protected override void ViewStateRemoved(IList<ViewStateBase> removedViews)
        {
            base.ViewStateRemoved(removedViews);
            foreach (var removedView in removedViews)
            {
                ViewStateBase view = removedView;
                removedView.ViewPointsChanged -= this.state_ViewPointsChanged;
                // A removed view with no column gives null, and removing null from both
                // collections is a no-op.
                var column = (from a in DisplayIndices where a.Tag == view select a).FirstOrDefault();
                Grid.Columns.Remove(column);
                DisplayIndices.Remove(column);
            }

            // After disposal, the table is not rebuilt from the remaining views.
            if (!IsDisposed)
            {
                this.Populate();
                this.UpdateColumns();
            }
        }

        /// <summary>
        /// Adds the specified series.
        /// </summary>
        /// <param name="viewState">State of the view.</param>
        public void AddSeries(ViewStateBase viewState)
        {
            this.AddSeries(new[] { viewState });
        }

        /// <summary>
        /// Adds the specified series.
        /// </summary>
        /// <param name="states">The states.</param>
        public void AddSeries(IList<ViewStateBase> states)
        {
            // The first series added to an empty grid sets the header mode for all of them. An
            // empty states list would throw here.
            if (this.DisplayIndices.Count == 0)
            {
                this.Children.HeaderMode = states[0].HeaderMode;
            }

            foreach (var state in states)
            {
                state.ViewPointsChanged += this.state_ViewPointsChanged;
            }

            // Rows are built before columns, so the new columns' Values[i] bindings find data.
            this.Populate();
            this.AddColumn(states.Count);
            this.SetColumnVisibilities();
        }

        #endregion

        /// <summary>
        /// Refreshes the report column headers/number formatting.
        /// </summary>
        public override void RefreshLocalization()
        {
            base.RefreshLocalization();
            // The date binding is rebuilt so the current culture and date format setting apply.
            Grid.ColumnDate.Binding = new CultureAwareBinding("Time") { StringFormat = Settings.Default.GridDateFormat };
            this.UpdateColumns();
            foreach (var collection in TimeMarkerCollections)
            {
                collection.RefreshTime();
            }

            // The array copy lets ForcePropChanged run while rows may raise change notifications
            // during the loop.
            foreach (var row in List.OfType<MTDataGridRow>().ToArray())
            {
                row.AlarmAggregator.ForcePropChanged();
            }
        }

        /// <summary>
        /// Adds the markers to the table
        /// </summary>
        /// <param name="marker">The new marker</param>
        protected override void ProcessAddTimeMarker(TimeMarker marker)
        {
            // Markers are not shown on an empty table. Populate places them again when rows
            // arrive, because it reads every marker collection.
            if (this.List.Count == 0)
            {
                return;
            }

            MTGridMarkerRow newRow = new MTGridMarkerRow(marker);

            // This fast path for a marker at or before the first row avoids scanning the list.
            if (marker.Time.ToUniversalTime() <= this.List[0].Time.ToUniversalTime())
            {
                this.List.Insert(0, newRow);
            }
            else
            {
                // The marker goes before the first row whose UTC time is at or after its own. When
                // the marker is later than every row, pos is null, IndexOf returns -1, and the row
                // is appended.
                var pos = this.List.FirstOrDefault(a => marker.Time.ToUniversalTime() <= a.Time.ToUniversalTime());
                int index = this.List.IndexOf(pos);
                if (index < 0)
                {
                    this.List.Add(newRow);
                }
                else
                {
                    this.List.Insert(index, newRow);
                }
            }

            marker.TimeChanged += this.marker_TimeChanged;
        }

        /// <summary>
        /// Removes the markers to the table
        /// </summary>
        /// <param name="marker">The marker being deleted.</param>
        protected override void ProcessRemoveTimeMarker(TimeMarker marker)
        {
            // SingleOrDefault throws if the same marker appears in two rows. ProcessAddTimeMarker
            // and Populate each add a marker row at most once.
            var row = this.List.OfType<MTGridMarkerRow>().SingleOrDefault(a => a.Marker == marker);

            if (row != null)
            {
                this.List.Remove(row);
                // The row is removed from the list before it is disposed, so the grid never shows
                // a disposed row.
                row.Dispose();
            }

            marker.TimeChanged -= this.marker_TimeChanged;
        }
        
        /// <summary>
        /// Handles when a time marker changes time
        /// </summary>
        /// <param name="marker">The marker that has changed times</param>
        /// <param name="e">The event arguments</param>
        private void marker_TimeChanged(TimeMarker marker, MarkerTimeChangedEventArgs e)
        {
            var markerRow = this.List.OfType<MTGridMarkerRow>().SingleOrDefault(a => a.Marker == marker);
            if (markerRow != null)
            {
                int oldIndex = this.List.IndexOf(markerRow);
                // The target is the first row at or after the new time. Because the marker row
                // itself is still in the list, removing it shifts later rows up by one, hence the
                // decrement when it moves forward.
                var gridRow = this.List.FirstOrDefault(a => marker.Time.ToUniversalTime() <= a.Time.ToUniversalTime());
                int index;
                if (gridRow == null)
                {
                    // A marker later than every row moves to the end. On a list holding only the
                    // marker, this gives index 0.
                    index = this.List.Count - 1;
                }
                else
                {
                    index = this.List.IndexOf(gridRow);
                    if (oldIndex < index)
                    {
                        index--;
                    }
                }

                if (oldIndex != index)
                {
                    if (index < 0)
                    {
                        this.List.Move(oldIndex, 0);
                    }
                    else
                    {
                        this.List.Move(oldIndex, index);
                    }
                }
            }
        }

        #region DataGrid Methods

        /// <summary>
        /// Adds an empty column to the end of the grid
        /// </summary>
        private void AddColumn()
        {
            this.AddColumn(1);
        }

        /// <summary>
        /// Adds number of columns to the end of the grid.
        /// </summary>
        /// <param name="columns">The number of columns to be added.</param>
        private void AddColumn(int columns)
        {
            for (int i = 0; i < columns; i++)
            {
                var col = new TaggableDataGridTextColumn();
                Grid.Columns.Add(col);
                DisplayIndices.Add(col);
            }

            UpdateColumns();
        }

        /// <summary>
        /// Polls all datasets to initialize new header names, units, and formats
        /// </summary>
        private void UpdateColumns()
        {
            // A null dataset means the view set is incomplete. Headers and bindings are left
            // unchanged until it is complete.
            if (this.Children.Datasets.Contains(null))
            {
                return;
            }

            if (DisplayIndices.Count == 0)
            {
                return;
            }

            UpdateTimeFormat();

            // The column for child i binds to Values[i] on each row. This depends on rows building
            // their values in Children order, which both populate paths do.
            for (int i = 0; i < Math.Min(Children.Count, DisplayIndices.Count); i++)
            {
                DisplayIndices[i].Tag = Children[i];
                DisplayIndices[i].Index = i;
                // Binding is one-way, so edits in the grid never write back to readings. Values
                // are rounded to the view's Resolution through the converter.
                DisplayIndices[i].Binding = new CultureAwareBinding("Values[" + (i) + "].HighPoint")
                {
                    StringFormat = this.Children[i].ValueStringFormat,
                    Converter = RoundToStepConverter.Instance,
                    ConverterParameter = this.Children[i].Resolution,
                    Mode = BindingMode.OneWay
                };

                DisplayIndices[i].Header = GetColumnHeaderString(i);
                DisplayIndices[i].CanUserSort = false;
                // Each value column gets its own style based on the grid's cell style. A
                // double-click then selects the point in the view, and values are right-aligned.
                DisplayIndices[i].CellStyle = new Style
                {
                    TargetType = typeof (DataGridCell),
                    BasedOn = Grid.CellStyle,
                    Setters =
                    {
                        new EventSetter(Control.MouseDoubleClickEvent, new MouseButtonEventHandler(DataGridCell_MouseDoubleClick)),
                        new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Right),
                    }
                };
            }
        }

        internal void UpdateTimeFormat()
        {
            DataGridTextColumn timeCol = Grid.ColumnTime;
            CultureAwareBinding bind = new CultureAwareBinding("Time");
            // The time format is derived from all dataset reading rates, so mixed rates share one
            // format.
            bind.StringFormat = MTReport.GetTimeBaseString(Children.Datasets.Select(a => a.ReadingRate.Seconds));
            timeCol.Binding = bind;
        }

        /// <summary>
        /// Grabs the name for a column specified by its number
        /// </summary>
        /// <param name="aggregatorIndex">The number of the aggregator</param>
        /// <returns>The header for that column</returns>
        public string GetColumnHeaderString(int aggregatorIndex)
        {
            var cStats = Children[aggregatorIndex];
            return String.Format("{0} {1}-{2}", cStats.ChannelHeaderText, cStats.Title, cStats.Unit.Label);
        }
        
        /// <summary>
        /// Updates the grid when any view is changed.
        /// </summary>
        /// <param name="viewSender">The view that was changed</param>
        /// <param name="args">The property that was changed</param>
        protected override void OnViewPropertyChanged(ViewStateBase viewSender, PropertyChangedEventArgs args)
        {
            if (DisplayIndices.Count > 0)
            {
                // The view's position in Children maps one to one to its value column in
                // DisplayIndices. The bounds check covers views whose column has not been added
                // yet.
                var index = Children.IndexOf(viewSender);

                if (index < DisplayIndices.Count)
                {
                    var column = DisplayIndices[index];

                    switch (args.PropertyName)
                    {
                        case "Unit":
                        case "Resolution":
                            // A view sets its resolution and format anew when its unit changes,
                            // so the columns' rounding, format and header are rebuilt with them.
                            UpdateColumns();
                            break;
                        case "Visible":
                            // Aggregate any changes, in case the new visibility status has changed 
                            //    the aggregated values.
                            column.Visibility = viewSender.Visible ? Visibility.Visible : Visibility.Collapsed;
                            // The array copy lets ReAggregate run while rows may raise change
                            // notifications during the loop.
                            foreach (MTDataGridRow marker in List.OfType<MTDataGridRow>().ToArray())
                            {
                                marker.AlarmAggregator.ReAggregate();
                            }
                            break;
                        case "ChannelHeaderText":
                        case "TableDisplayString":
                            UpdateColumns();
                            break;
                        case "SelectedIndex":
                            // The view's own point index is turned into a position in List, which
                            // mixes marker rows and merged rows from all views.
                            var selIndex = this.IndexViewToAbsolute(viewSender.SelectedIndex, viewSender);
                            // The grid lists only the rows it shows (those outside a date range,
                            // hidden markers and rows with readings of hidden views only are
                            // filtered out), so the row's place is looked up among the grid's
                            // items. With a date range active, a point outside it selects row 0.
                            if (Children.DateRangeVM.Visible)
                            {
                                // Important:
                                //    When a time range is applied, we need to be sure to remove
                                //    the offset between the gird time range and the true absolute index before setting 
                                //    the selected index.
                                Grid.SelectedIndex = Math.Max(0, Grid.Items.IndexOf(List[selIndex]));
                            }
                            else
                            {
                                Grid.SelectedIndex = selIndex < 0 ? -1 : Grid.Items.IndexOf(List[selIndex]);
                            }
                            if (Grid.SelectedIndex > -1)
                            {
                                // MoveCurrentTo uses the absolute list index, not the adjusted
                                // grid index, because List holds every row, including the hidden
                                // ones.
                                Grid.Items.MoveCurrentTo(List[selIndex]);

                                // A collapsed grid has no layout to scroll in. The flag lets
                                // Grid_IsVisibleChanged do the scroll once the grid is shown.
                                if (Grid.IsVisible == false)
                                {
                                    _isScrollPending = true;
                                }
                                else if (Grid.SelectedItem != null)
                                {
                                    Grid.ScrollIntoView(Grid.SelectedItem);
                                }
                            }
                            break;
                    }
                }
            }
            // The base handler runs last, after the column has reacted to the change.
            base.OnViewPropertyChanged(viewSender, args);
        }

        /// <summary>
        /// Collapses the columns of the views that are hidden.
        /// </summary>
        private void SetColumnVisibilities()
        {
            // Only hidden views are touched. Columns of visible views keep whatever visibility
            // they already had. Each child is assumed to already have a column at its index.
            ViewStateBase temp = null;
            int offset = 0;
            foreach (ViewStateBase aggregator in Children)
            {
                temp = aggregator;
                if (temp.Visible)
                {
                    continue;
                }
                offset = Children.IndexOf(temp);
                TaggableDataGridTextColumn column = DisplayIndices[offset];
                column.Visibility = temp.Visible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Creates a DataGrid
        /// </summary>
        /// <returns>A new DataGrid</returns>
        private MTDataGrid CreateDataGrid()
        {
            MTDataGrid dgrid = new MTDataGrid
            {
                DataContext = this,
                ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader
            };

            // The delta column shares this grid's time-sync object, so UpdateTimeDelta changes
            // reach the column without rebinding.
            dgrid.deltaColumn.TimeSync = _timeDeltaSync;
            dgrid.deltaColumn.Binding = new Binding("Time") { Converter = TimeDeltaSingleValueConverter.Instance, ConverterParameter = _timeDeltaSync };
            return dgrid;
        }

        /// <summary>
        /// Selects the index, according to the given data point.
        /// </summary>
        /// <param name="index">The index in the view of the data to be changed</param>
        /// <param name="valueOffset">The offset to the dataset (e.g. 0 = first dataset).</param>
        public void SelectIndex(int index, int valueOffset)
        {
            // Marker rows are ignored. For data rows, the chosen view's point with exactly the
            // row's time is selected. If that view has no reading at that time, nothing changes.
            var row = List[index] as MTDataGridRow;
            if (row == null)
            {
                return;
            }
            
            var view = Children[valueOffset];
            for (int i = 0; i < view.Values.Count; i++)
            {
                if (view.Time[i] == List[index].Time)
                {
                    Children[valueOffset].SelectedIndex = i;
                    return;
                }
            }
        }

        /// <summary>
        /// Sets the index of the selected cell.
        /// </summary>
        /// <param name="sender">The DataGridCell</param>
        /// <param name="e">The Mouse Button Event args.</param>
        private void DataGridCell_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TaggableDataGridTextColumn clickedCol = (sender as DataGridCell).Column as TaggableDataGridTextColumn;
            // A double-click with no selected row does nothing. The clicked column's Index is its
            // view's position in Children. The grid's index skips the rows a date range hides, so
            // the selected row's own position in List is passed.
            if (this.Grid.SelectedIndex != -1)
            {
                SelectIndex(List.IndexOf(Grid.SelectedItem as MTGridRow), clickedCol.Index);
            }
        }
        
        #endregion

        #region Data Gathering

        /// <summary>
        /// Populates all rows when all the datasets share the same time base.
        /// </summary>
        private ObservableCollection<MTGridRow> PopulateFromSameTimeBase()
        {
            var tempList = new ObservableCollection<MTGridRow>();
            if (Children.Count == 0)
            {
                return tempList;
            }

            TimeMarker temp;
            List<TimeMarker> markers = TimeMarkerCollections.SelectMany(a => a.Markers).OrderBy(a => a.Time).ToList();
            int i = 0;
            // When all views share one time base, the first view's timestamps drive every row, and
            // index i reads the same position from every view. Every view is assumed to have at
            // least as many values as view 0.
            foreach (var tt in Children[0].Time)
            {
                // As in the merged path, every marker at or before this reading is placed before
                // it, and markers after the final reading are dropped.
                while ((temp = markers.ListFirstOrDefault()) != null && temp.Time.ToUniversalTime() <= tt.ToUniversalTime())
                {
                    tempList.Add(new MTGridMarkerRow(temp));
                    markers.RemoveAt(0);
                }

                var alarmLocation = Children.Select(a => new Alarms.ViewStateAlarmLocation(a, i)).ToArray();
                // Row numbers start at 1. Marker rows are not numbered, so for example three
                // readings and one marker give rows numbered 1, 2, 3 in a list of four items.
                tempList.Add(new MTDataGridRow(i + 1, tt, Children.Select(a => a.Values[i]).ToArray(), new ReportAlarmAggregator(alarmLocation, tt)));
                i++;
            }

            return tempList;
        }

        /// <summary>
        /// Populates all rows when the datasets do not share the same time base.
        /// </summary>
        private ObservableCollection<MTGridRow> PopulateFromDifferentTimeBase()
        {
            int[] previous = new int[Children.Count];
            int index = 0;
            var tempList = new ObservableCollection<MTGridRow>();
            List<TimeMarker> markers = TimeMarkerCollections.SelectMany(a => a.Markers).OrderBy(a => a.Time.ToUniversalTime()).ToList();
            TimeMarker markerTemp = null;
            // This is a k-way merge over the views' time arrays. Each pass picks the earliest
            // pending UTC time across all views, and every view whose next point has exactly that
            // time contributes its value and advances its cursor in previous. Views with no
            // reading at that time leave a null cell. The loop ends when every cursor is past its
            // view's last value.
            while (true)
            {
                List<Alarms.ViewStateAlarmLocation> alarmLocation = new List<Alarms.ViewStateAlarmLocation>();
                #region Push all values to the display buffer if the current time is equal to the next point from an aggregator
                DateTime displayTime = DateTime.MaxValue;
                for (int i = 0; i < previous.Length; i++)
                {
                    int pos = previous[i];
                    var agg = Children[i];
                    if (pos < agg.Values.Count)
                    {
                        DateTime tempTime = agg.Time[pos].ToUniversalTime();
                        if (displayTime > tempTime)
                        {
                            displayTime = tempTime;
                        }
                    }
                }
                // MaxValue is left only when every view is exhausted. With zero views this is true
                // on the first pass, so the result is an empty list.
                if (displayTime == DateTime.MaxValue)
                {
                    break;
                }
                var values = new DBox[Children.Count];
                for (int i = 0; i < previous.Length; i++)
                {
                    int pos = previous[i];
                    var agg = Children[i];
                    if (pos < agg.Values.Count)
                    {
                        if (agg.Time[pos].ToUniversalTime() == displayTime)
                        {
                            values[i] = agg.Values[pos];
                            alarmLocation.Add(new Alarms.ViewStateAlarmLocation(agg, pos));
                            previous[i]++;
                        }
                    }
                }
                #endregion

                // Every marker at or before this row's time is emitted before it. Markers later
                // than the last reading are never added here.
                while ((markerTemp = markers.ListFirstOrDefault()) != null && markerTemp.Time.ToUniversalTime() <= displayTime)
                {
                    tempList.Add(new MTGridMarkerRow(markerTemp));
                    markers.RemoveAt(0);
                }

                // Merging is done in UTC so readings from different offsets line up. The row
                // stores local time to match the same-time-base path, which stores the view's own
                // times.
                var displayTimeLocal = displayTime.ToLocalTime();
                tempList.Add(new MTDataGridRow(++index, displayTimeLocal, values, new ReportAlarmAggregator(alarmLocation, displayTimeLocal)));
            }
            return tempList;
        }
        
        /// <summary>
        /// Calls the appropriate quarryer depending on if the views share the same time base
        /// </summary>
        private void Populate()
        {
            // The old list is cleared first and then replaced with a new collection. List's setter
            // raises a change notification only when the instance differs, which it always does
            // here.
            List.Clear();

            // The same-time-base path is used only when every child is a dataset view and all
            // datasets compare equal under AllElementsEqualC. Any other mix falls back to the
            // general merge.
            if (Children.All(a => a is DatasetViewState) && Children.Datasets.AllElementsEqualC())
            {
                List = PopulateFromSameTimeBase();
            }
            else
            {
                List = PopulateFromDifferentTimeBase();
            }
            // Visibility must be recomputed before the time delta, because UpdateTimeDelta reads
            // the first and last rows the grid shows after filtering.
            this.UpdateVisibility();
            this.UpdateTimeDelta();
        }

        #endregion

        private void UpdateTimeDelta()
        {
            if (List.Count > 0)
            {
                // The first and last rows the grid shows, after date-range filtering, bound the
                // delta range. When no data row is shown, the whole list's first and last items
                // are used, and those may be marker rows.
                var items = Grid.Items.OfType<MTDataGridRow>();
                {
                    var firstRow = items.FirstOrDefault() ?? List[0];
                    var lastRow = items.LastOrDefault() ?? List[List.Count - 1];
                    _timeDeltaSync.StartTime = firstRow.Time;
                    _timeDeltaSync.EndTime = lastRow.Time;
                    // The epoch is clamped into the range. Both checks use the epoch's value from
                    // before clamping, which cannot disagree because the start is never after the
                    // end.
                    var epochUTC = _timeDeltaSync.Epoch.ToUniversalTime();
                    if (epochUTC < _timeDeltaSync.StartTime.ToUniversalTime())
                    {
                        _timeDeltaSync.Epoch = _timeDeltaSync.StartTime;
                    }
                    if (epochUTC > _timeDeltaSync.EndTime.ToUniversalTime())
                    {
                        _timeDeltaSync.Epoch = _timeDeltaSync.EndTime;
                    }

                    var readingRatesSeconds = Children.Datasets.Select(a => a.ReadingRate.Seconds).ToArray();
                    if (readingRatesSeconds.Length > 0)
                    {
                        _timeDeltaSync.MinTimeDeltaSeconds = readingRatesSeconds.Min();
                    }
                    else
                    {
                        // With no datasets, the minimum delta falls back to 1 second.
                        _timeDeltaSync.MinTimeDeltaSeconds = 1;
                    }
                }
            }
        }

        #region ISerializable Members

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // The arrays are sized by Children while the loop runs over DisplayIndices. This
            // relies on there being one value column per child.
            int[] tempWidths = new int[Children.Count];
            int[] tempLocations = new int[Children.Count];

            // An unloaded grid has no measured column widths. Measuring it first gives
            // DisplayValue real numbers, and the 1500 height is an arbitrary finite bound.
            if (Grid.IsLoaded == false)
            {
                Grid.Measure(new Size(Double.PositiveInfinity, 1500));
            }

            for (int i = 0; i < DisplayIndices.Count; i++)
            {
                tempWidths[i] = (int) DisplayIndices[i].Width.DisplayValue;
                tempLocations[i] = DisplayIndices[i].DisplayIndex;
            }

            info.AddValue(DATA_COLUMN_WIDTHS, tempWidths);
            info.AddValue(DATA_COLUMN_LOCATIONS, tempLocations);
            info.AddValue(COLUMN_WIDTH_NUMBER, this.ColWidthNumber);
            info.AddValue(COLUMN_WIDTH_DATE, this.ColWidthDate);
            info.AddValue(COLUMN_WIDTH_TIME, this.ColWidthTime);
            info.AddValue(COLUMN_WIDTH_TIMEZONE, this.ColWidthTimeZone);
            info.AddValue(COLUMN_WIDTH_DELTA, this.ColWidthDelta);
            info.AddValue(COLUMN_WIDTH_ALARMS, this.ColWidthAlarms);
            info.AddValue(COLUMN_VISIBILE_NUMBER, this.ColVisibleNumber);
            info.AddValue(COLUMN_VISIBILE_DATE, this.ColVisibleDate);
            info.AddValue(COLUMN_VISIBILE_TIME, this.ColVisibleTime);
            info.AddValue(COLUMN_VISIBILE_TIMEZONE, this.ColVisibleTimeZone);
            info.AddValue(COLUMN_VISIBILE_DELTA, this.ColVisibleDelta);
            info.AddValue(COLUMN_VISIBLE_ALARMS, this.ColVisibleAlarms);
            info.AddValue(COLUMN_LOCATION_NUMBER, this.ColLocationNumber);
            info.AddValue(COLUMN_LOCATION_DATE, this.ColLocationDate);
            info.AddValue(COLUMN_LOCATION_TIME, this.ColLocationTime);
            info.AddValue(COLUMN_LOCATION_TIMEZONE, this.ColLocationTimeZone);
            info.AddValue(COLUMN_LOCATION_DELTA, this.ColLocationDelta);
            info.AddValue(COLUMN_LOCATION_ALARMS, this.ColLocationAlarms);
            // Saving marks the report as unmodified, matching the state after loading in
            // OnDeserialization.
            this.Modified = false;
        }

        #endregion

        #region Updating

        /// <summary>
        /// Updates visibility of the row data on changes.
        /// </summary>
        private void UpdateVisibility()
        {
            var visibleIndices = new List<int>();
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i].Visible)
                {
                    visibleIndices.Add(i);
                }
            }

            int index = 0;
            // firstVisibleRow is recomputed on every call. It stays -1 when nothing is shown.
            firstVisibleRow = -1;
            DateTime start = Children.DateRangeVM.StartDate.ToUniversalTime();
            DateTime end = Children.DateRangeVM.EndDate.ToUniversalTime();
            foreach (var KVP in List)
            {
                bool show;
                // Without an active date range, every row is shown, including rows whose only
                // readings belong to hidden views.
                if (this.Children.DateRangeVM.Visible)
                {
                    if (KVP.Time.ToUniversalTime() >= start)
                    {
                        if (KVP.Time.ToUniversalTime() <= end
                            && KVP.CanBeVisible)
                        {
                            if (KVP is MTDataGridRow)
                            {
                                // Inside the range, a data row shows only if some visible view has
                                // a reading in it. Marker rows inside the range always show,
                                // provided CanBeVisible allows it.
                                show = this.HasVisibleReadings(KVP as MTDataGridRow, visibleIndices);
                            }
                            else
                            {
                                show = true;
                            }
                        }
                        else
                        {
                            show = false;
                        }
                    }
                    else
                    {
                        show = false;
                    }
                }
                else
                {
                    show = true;
                }
                KVP.Visibility = show ? Visibility.Visible : Visibility.Collapsed;

                if (show && firstVisibleRow == -1)
                {
                    firstVisibleRow = index;
                }
                index++;
            }
            // Row Visibility is a plain property, so the default view is refreshed to make the
            // grid re-evaluate it.
            var collectionView = System.Windows.Data.CollectionViewSource.GetDefaultView(Grid.ItemsSource);
            if (collectionView != null)
            {
                collectionView.Refresh();
            }
        }

        /// <summary>
        /// Determines if a series of (visible) values has at least one reading.
        /// </summary>
        /// <param name="row">The row to evaluate.</param>
        /// <param name="visibleIndices">A lookup of which values to check.</param>
        /// <returns>True if at least one of the checked values has a reading.</returns>
        private bool HasVisibleReadings(MTDataGridRow row, IEnumerable<int> visibleIndices)
        {
            // With no visible views, every data row is hidden.
            foreach (int index in visibleIndices)
            {
                if (row.Values[index] != null)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
        
        /// <summary>
        /// Updates the grid when a view's points change.
        /// </summary>
        /// <param name="sender">the view changing the points.</param>
        /// <param name="e">A list describing what points are being removed/added</param>
        private void state_ViewPointsChanged(object sender, ViewPointsChangedEventArgs e)
        {
            ViewStateBase v = sender as ViewStateBase;
            // Added points are merged into the existing rows one at a time. Any other change
            // rebuilds the whole table.
            if (e.PointsAdded)
            {
                foreach (var item in e.AddedPoints)
                {
                    this.InsertPoint(item, v);
                }

                // Visibility is refreshed once after all inserts, not once per point.
                UpdateVisibility();
            }
            else
            {
                this.Populate();
            }
        }

        /// <summary>
        /// Inserts a new reading for a specified view.
        /// </summary>
        /// <param name="item">The new point.</param>
        /// <param name="view">The owner of the new point.</param>
        private void InsertPoint(DBox item, ViewStateBase view)
        {
            int viewIndex = Children.IndexOf(view);
            int index = view.Values.IndexOf(item);
            // Walks from the end so a newly arriving reading, usually the latest, matches or finds
            // its slot quickly. Marker rows are skipped. An equal time fills the empty cell of an
            // existing row, and a later time inserts a new row just after the first row with an
            // earlier time. If every data row is later than the point, the loop ends without
            // adding anything.
            for (int i = List.Count - 1; i >= 0; i--)
            {
                var row = List[i] as MTDataGridRow;
                if (row != null)
                {
                    DateTime viewTime = view.Time[index].ToUniversalTime();
                    DateTime stringTime = List[i].Time.ToUniversalTime();
                    if (viewTime == stringTime)
                    {
                        row.Values[viewIndex] = item;
                        row.PropChanged();
                        break;
                    }
                    if (viewTime > stringTime)
                    {
                        var newValues = new DBox[this.Children.Count];
                        newValues[viewIndex] = item;
                        DateTime time = view.Time[index];
                        // Every view gets an alarm location at this view's point index, even
                        // though the other views' readings at that index may belong to different
                        // times.
                        var alarmLocation = Children.Select(a => new Alarms.ViewStateAlarmLocation(a, index)).ToArray();
                        // The new row is numbered after the data row it follows; marker rows are
                        // not numbered. Rows after it keep their old numbers until the next full
                        // Populate.
                        List.Insert(i + 1, new MTDataGridRow(row.RowNumber + 1, time, newValues, new ReportAlarmAggregator(alarmLocation, time)));
                        break;
                    }
                }
            }

            this.UpdateTimeDelta();
        }

        private TimeDeltaSyncObject _timeDeltaSync = new TimeDeltaSyncObject();

        /// <summary>
        /// Index of the first visible row in the list.
        /// </summary>
        private int firstVisibleRow = -1;

        /// <summary>
        /// Converts grid index to data index.
        /// </summary>
        /// <param name="index">The index in the grid.</param>
        /// <param name="view">The referenced view.</param>
        /// <returns>The index as found in the View state.</returns>
        private int IndexViewToAbsolute(int index, ViewStateBase view)
        {
            // An out-of-range view index maps to row 0, not -1. If no row has exactly the required
            // time, IndexOf of null returns -1. A marker row at the same time (placed before the
            // reading) is passed over: the reading's own row is wanted.
            if (index < 0 || index > view.Time.Count - 1)
            {
                return 0;
            }
            DateTime requiredTime = view.Time[index];
            return List.IndexOf(List.FirstOrDefault(a => a is MTDataGridRow && a.Time == requiredTime));
        }
    }
}
