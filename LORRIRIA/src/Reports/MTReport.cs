using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using VelleNix;
using static VelleNix.Device;
using static VelleNix.Extensions;
using VelleNix.Units;
using MTCommon.Extensions;
using LORRIRIA.Database;
using Dataset = VelleNix.Dataset;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Security;
using LORRIRIA.Undo;
using LORRIRIA.FileFormat;
namespace LORRIRIA.Reports
{
    /// <summary>
    ///     Dataset level for view model presentation.
    /// </summary>
    [Serializable]
    public abstract class MTReport : ObservableChildrenBase, ISerializable, IHaveDatabaseKey, IReportModifications, IAcceptDragPreviews
    {
        #region Fields
        private bool _isReadOnly;
        private DateTime _startTime = DateTime.MinValue;
        private DateTime _endTime = DateTime.MinValue;
        private CoolingFlagCollection _coolingFlags;
        private ObservableCollection<TimeMarkerCollection> _timeMarkerCollections;

        private const Int32 CURRENT_DESERIALIZATION_VERSION = 9;
        private Int32 _deserializationVersion;
        private long _DatabaseKey;

        private Boolean _modified;
        private UndoReportViewModel _undoModel;

        private String _creationUser;
        private String _lastModifiedUser;
        private DateTime _creationTime;
        private DateTime _modifiedDate;
        private String _comment;

        private Signature _SignedUser;
        private Boolean _IsSigned;
        private Boolean _WasSigned;

        private String _passHash = String.Empty;

        private const Int32 MAX_TITLE_LENGTH = Int32.MaxValue; // NOTE: Massively arbitrary number for maximum allowable title length

        /// <summary>
        ///     Title to be displayed in the tabstrip header as well as the report summary window.
        /// </summary>
        protected String _title;

        private Boolean _IsInitializing;
        private Boolean _IsDisposed;
        private Boolean _SetReportTitle;
        //These childen are in their seralized form. Need to deserialze children first
        private DataViewChildrenCollection _deserializationTempChildren;         //stores DVC during deserialization before DVC is added to all of the other children.

        private TimeMarkerCollection[] _tempMarkers;

        private Boolean changing;

        [NonSerialized]
        private LORRIRIA.Helper_Classes.ByteBinSerializerHelper _CollectionSaver;

        private SaveDestination _LastSaveDestination;
        private String _LastSaveLocation;
        private Boolean _Saved;
        #endregion Fields

        #region Properties
        public abstract Object Content { get; }

        /// <summary>
        ///     Gets or sets a value indicating whether the report is read-only.
        /// </summary>
        public Boolean IsReadOnly
        {
            get { return _isReadOnly; }
            protected set { _isReadOnly = value; }
        }

        /// <summary>
        ///     Gets count of all datasets displayed in the graph.
        /// </summary>
        public Int32 DeviceCount
        {
            get
            {
                // This counts distinct devices by serial number, so several channels of one logger
                // count once.
                return Children.Datasets.DistinctBy(a => a.Device.SerialNumber).Count();
            }
        }

        /// <summary>
        ///     Gets count of datasets points that graph must plot.
        /// </summary>
        public Int32 Datapoints
        {
            // This is the total value count across all views, not per device.
            get { return Children.Sum(a => a.Values.Count); }
        }

        /// <summary>
        ///     Gets or sets the start time of all datasets in the graph.
        /// </summary>
        public DateTime StartTime
        {
            get { return _startTime; }
            private set
            {
                if (_startTime == value)
                    return;

                _startTime = value;
                OnPropertyChanged("StartTime");
            }
        }

        /// <summary>
        ///     Gets or sets the last time of all datasets in the graph. 
        /// </summary>
        public DateTime EndTime
        {
            get { return _endTime; }
            private set
            {
                if (_endTime == value)
                    return;

                _endTime = value;
                OnPropertyChanged("EndTime");
            }
        }

        /// <summary>
        ///     Gets or sets a collection of cooling flags used to alert on cooling violations.
        /// </summary>
        public CoolingFlagCollection CoolingFlags
        {
            get { return _coolingFlags; }
            set
            {
                if (ReferenceEquals(_coolingFlags, value))
                    return;

                _coolingFlags = value;
                OnPropertyChanged("CoolingFlags");
                UpdateLastUser();
            }
        }

        /// <summary>
        ///     Gets or sets a collection of time markers used to annotate specific points in time.
        /// </summary>
        public ObservableCollection<TimeMarkerCollection> TimeMarkerCollections
        {
            get { return _timeMarkerCollections; }
            set
            {
                if (ReferenceEquals(_timeMarkerCollections, value))
                    return;

                // Hooks on the old collection are removed before the new one is hooked, so no
                // marker is processed by both collections.
                if (_timeMarkerCollections != null)
                {
                    _timeMarkerCollections.CollectionChanged -= TimeMarkerCollections_CollectionChanged;

                    ProcessRemovedTimeMarkerCollections(TimeMarkerCollections);
                }

                _timeMarkerCollections = value;

                if (_timeMarkerCollections != null)
                {
                    _timeMarkerCollections.CollectionChanged += TimeMarkerCollections_CollectionChanged;

                    ProcessNewTimeMarkerCollections(TimeMarkerCollections);
                }
            }
        }

        /// <summary>
        ///     Defines the deserialized version of the data.
        /// </summary>
        protected Int32 DeserializationVersion
        {
            get { return _deserializationVersion; }
            private set { _deserializationVersion = value; }
        }

        #region IHaveDatabaseKey Members

        /// <summary>
        ///     Gets or sets the key that indicates where this report resides in a sustained database.
        /// </summary>
        public Int64 DatabaseKey
        {
            get { return _DatabaseKey; }
            set { _DatabaseKey = value; }
        }

        #endregion IHaveDatabaseKey Members

        #region IReportModifications Members

        /// <summary>
        ///     Gets or sets the value indicating whether this report is in a modified state and needs to be saved or not.
        /// </summary>
        public Boolean Modified
        {
            get { return _modified; }
            set
            {
                if (value != _modified)
                {
                    _modified = value;
                    OnPropertyChanged("Modified");
                }
            }
        }

        /// <summary>
        ///     Gets a view model for the current undo stack.
        /// </summary>
        public UndoReportViewModel UndoViewModel
        {
            get
            {
                // The undo view model is created on first access.
                if (_undoModel == null)
                    _undoModel = new UndoReportViewModel(this);

                return _undoModel;
            }
        }

        /// <summary>
        ///     Gets the user who created the current report file.
        /// </summary>
        public String CreationUser
        {
            get { return _creationUser; }
            protected set { _creationUser = value; }
        }

        /// <summary>
        ///     Gets the user who last modified the current report file in any way.
        /// </summary>
        public String LastModifiedUser
        {
            get { return _lastModifiedUser; }
            protected set
            {
                _lastModifiedUser = value;
                OnPropertyChanged("LastModifiedUser");
            }
        }

        /// <summary>
        ///     Gets the time when the current report file was created.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return _creationTime; }
            protected set { _creationTime = value; }
        }

        /// <summary>
        ///     Gets the time when the current report file was last modified.
        /// </summary>
        public DateTime ModifiedDate
        {
            get { return _modifiedDate; }
            protected set
            {
                _modifiedDate = value;
                OnPropertyChanged("ModifiedDate");
            }
        }

        /// <summary>
        ///     Gets or sets the arbitrary user comment.
        /// </summary>
        public String Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                if (_comment != value)
                {
                    _comment = value;
                    OnPropertyChanged("Comment");
                    UpdateLastUser();
                }
            }
        }

        /// <summary>
        ///     Gets or sets the user who signed the report.
        /// </summary>
        public Signature SignedUser
        {
            get { return _SignedUser; }
            set
            {
                if (value == _SignedUser)
                    return;

                _SignedUser = value;
                OnPropertyChanged("SignedUser");
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the report has been signed.
        /// </summary>
        public Boolean IsSigned
        {
            get { return _IsSigned; }
            set
            {
                if (value == _IsSigned)
                    return;

                _IsSigned = value;
                OnPropertyChanged("IsSigned");
            }
        }

        /// <summary>
        ///     Gets a value indicating if the report was signed but then modified.
        /// </summary>
        public Boolean WasSigned
        {
            get { return _WasSigned; }
            set
            {
                if (value == _WasSigned)
                    return;

                _WasSigned = value;
                OnPropertyChanged("WasSigned");
            }
        }

        /// <summary>
        ///     Gets a value indicating if the report signature is locked or not.
        /// </summary>
        public Boolean IsLocked
        {
            get
            {
                return SignedUser != null ? SignedUser.IsLocked : false;
            }
        }

        #endregion IReportModifications Members

        /// <summary>
        ///     Gets or sets title to be displayed in the tabstrip header as well as the report summary window.
        /// </summary>
        public String Title
        {
            get { return _title; }
            set
            {
                // Null, whitespace and unchanged titles are ignored. A real change counts as an
                // edit and drops any signature.
                if (_title != value && !String.IsNullOrWhiteSpace(value))
                {
                    if (value.Length > MAX_TITLE_LENGTH)
                        value = value.Substring(0, MAX_TITLE_LENGTH);

                    _title = value;
                    OnPropertyChanged("Title");
                    UpdateLastUser();
                }
            }
        }

        /// <summary>
        ///     Gets the type identifier of the graph.
        /// </summary>
        public virtual ReportType Type { get { return ReportType.Report; } }

        /// <summary>
        ///     Gets a value indicating whether the current object is not fully initialized yet.
        /// </summary>
        protected virtual Boolean IsInitializing { get { return _IsInitializing; } }

        /// <summary>
        ///     Gets a value indicating whether this object has been disposed of or not.
        /// </summary>
        protected Boolean IsDisposed { get { return _IsDisposed; } private set { _IsDisposed = value; } }
        #endregion Properties

        #region Setup
        /// <summary>
        ///     Initializes a new report, titled with a generated default title.
        /// </summary>
        protected MTReport() : this(true)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="MTReport" /> class.
        /// </summary>
        /// <param name="generateTitle">Indicates if the graph should generate a generic default title or use the app config default.</param>
        private MTReport(Boolean generateTitle) : base()
        {
            Children                = new DataViewChildrenCollection();
            TimeMarkerCollections   = new ObservableCollection<TimeMarkerCollection>();
            CreatedDate             = DateTime.Now;
            ModifiedDate            = DateTime.Now;
            CreationUser            = App.CurrentUser;
            LastModifiedUser        = CreationUser;
            _comment                = String.Empty;
            // Construction only sets fields. Going through the properties would stamp a user and
            // drop a signature before the report exists.
            _title                  = generateTitle ? GetDefaultTitle() : Properties.Resources.UntitledReport;
            // A new report starts as modified so it is offered for saving.
            _modified               = true;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="MTReport" /> class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        protected MTReport(SerializationInfo info, StreamingContext ctxt) : this(false)
        {
            // The deserialization constructor chains to this(false) so every field gets a default
            // first. Entries found in the stream then overwrite them; entries absent from older
            // files keep the defaults, and Version stays 0.
            if (ctxt.State == StreamingContextStates.Persistence)
                DebugOut.WriteLine("Deserializing", "Deserializing Report to MTFF");
            else
                DebugOut.WriteLine("Deserializing", "Deserializing Report to Stream");

            DeserializationVersion = 0;

            // Iterating the entries, rather than calling Get for each name, lets files that lack
            // some entries load without a SerializationException.
            foreach (SerializationEntry se in info)
            {
                switch (se.Name)
                {
                    case "Version":
                        DeserializationVersion = info.GetInt32("Version");
                        break;
                    case "Comment":
                        _comment = info.GetString("Comment");
                        break;
                    case "CreatedDate":
                        // Dates are written as UTC in GetObjectData and converted back to local
                        // time here.
                        CreatedDate = info.GetDateTime("CreatedDate").ToLocalTime();
                        break;
                    case "CreatedBy":
                        CreationUser = info.GetString("CreatedBy");
                        break;
                    case "ModifiedDate":
                        ModifiedDate = info.GetDateTime("ModifiedDate").ToLocalTime();
                        break;
                    case "LastModifiedUser":
                        LastModifiedUser = info.GetString("LastModifiedUser");
                        break;
                    case "Title":
                        _title = info.GetString("Title");
                        _SetReportTitle = false;
                        break;
                    case "Presentation":
                        // Only a key is stored for the children. ctxt.Context must be an
                        // ISerializerDestination to resolve it. The collection is assigned to
                        // Children later, in OnDeserialized.
                        _deserializationTempChildren = (ctxt.Context as ISerializerDestination).FetchChildrenCollection(info.GetInt64("Presentation"));
                        break;
                    case "SignedUser":
                        _SignedUser = info.GetValue("SignedUser", typeof(Signature)) as Signature;
                        break;
                    case "PasswordHash":
                        _passHash = info.GetString("PasswordHash");
                        break;
                    case "CoolingFlags":
                        // Set through the field, as the entries above are: the property would stamp
                        // the opening user and time over the restored ones (a grid report has no
                        // initializing flag of its own yet).
                        _coolingFlags = (CoolingFlagCollection) info.GetValue("CoolingFlags", typeof(CoolingFlagCollection));
                        break;
                    case "TimeMarkerCollections":
                        _tempMarkers = (TimeMarkerCollection[])info.GetValue("TimeMarkerCollections", typeof(TimeMarkerCollection[]));
                        break;
                }
            }

            // The field is set directly above, so the signed flag is derived here once all entries
            // are read.
            if (_SignedUser != null)
                IsSigned = true;
        }
        #endregion Setup

        /// <summary>
        ///     Tracks modifications made to the children of this report.
        /// </summary>
        protected override void OnChildrenPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Child changes during initialization are not edits.
            if (!IsInitializing)
            {
                UpdateLastUser();
                if (e.PropertyName == "TimeFormat")
                    UpdateTimeFormat();
            }
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // The initializing flag stops UpdateLastUser from stamping a user, a date and Modified
            // while restored state is assigned. The report then ends up unmodified.
            _IsInitializing = true;

            //restore the deserialized children
            Children = _deserializationTempChildren;
            _deserializationTempChildren = null;

            //restore the deserialized markers
            if (_tempMarkers != null)
            {
                // Assigning through the property hooks marker events and passes each marker to
                // ProcessAddTimeMarker.
                TimeMarkerCollections = new ObservableCollection<TimeMarkerCollection>(_tempMarkers);
                _tempMarkers = null;
            }

            Modified = false;
            _IsInitializing = false;
        }

        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // A successful serialization counts as saved.
            Modified = false;
        }

        protected override void ViewStateAdded(IList<ViewStateBase> addedViews)
        {
            // Automatic naming runs once, on the first views added after construction. The flag is
            // cleared first so later additions never rename the report.
            if (_SetReportTitle)
            {
                StringBuilder sb = new StringBuilder();
                _SetReportTitle = false;

                //  NOTE: Because we just added at least one Dataset to the presentation, the first Dataset with a valid device should be the one we add to the title.
                Dataset firstDataset = Children.Datasets.FirstOrDefault();
                if (firstDataset != null)
                {
                    GraphNamingInclude include = (GraphNamingInclude)LORRIRIA.Properties.Settings.Default.GraphNamingInclude;

                    if ((include & GraphNamingInclude.Type) == GraphNamingInclude.Type)
                        sb.Append(firstDataset.Device.Name);

                    if ((include & GraphNamingInclude.Serial) == GraphNamingInclude.Serial)
                    {
                        if (sb.Length > 0)
                            sb.Append(' ');
                        sb.Append(firstDataset.Device.SerialNumber);
                    }

                    if ((include & GraphNamingInclude.ID) == GraphNamingInclude.ID)
                    {
                        if (sb.Length > 0)
                            sb.Append(' ');
                        sb.Append(firstDataset.Device.ID);
                    }

                    // The download date is left out when it equals DateTime.MinValue or MTEPOCH.
                    if ((include & GraphNamingInclude.DownloadDate) == GraphNamingInclude.DownloadDate
                        && firstDataset.DownloadTime != DateTime.MinValue && firstDataset.DownloadTime != VelleNix.Extensions.MTEPOCH)
                    {
                        if (sb.Length > 0)
                            sb.Append(' ');
                        sb.Append(firstDataset.DownloadTime);
                    }
                }
                //we've set the values in this string builder, so we're ready.
                Title = sb.ToString();

                //sb length 0 means not title components were defined.
                if (Title == String.Empty)
                    Title = Properties.Resources.UntitledReport;
            }

            //we'll need to bind to see when readonly units have been changed so we can adjust all other units
            foreach (ViewStateBase view in addedViews)
                view.ViewPointsChanged += state_ViewPointsChanged;

            if (!IsInitializing)
            {
                //go through all dataset states that just proved they have cooling values and display them
                foreach (DatasetViewState viewState in addedViews.OfType<DatasetViewState>().Where(a => a.Unit.Type == UnitType.Temperature))
                    DisplayCoolingFlags(viewState, true);
            }

            // Times must be recalculated before the base call so listeners see the new range.
            RecalculateStartAndEndTimes();

            base.ViewStateAdded(addedViews);
            UpdateLastUser();
            OnPropertyChanged("DeviceCount");
        }

        protected override void ViewStateRemoved(IList<ViewStateBase> removedViews)
        {
            foreach (DatasetViewState viewState in removedViews.OfType<DatasetViewState>())
                viewState.ViewPointsChanged -= state_ViewPointsChanged;

            RecalculateStartAndEndTimes();

            base.ViewStateRemoved(removedViews);
            UpdateLastUser();
            OnPropertyChanged("DeviceCount");
        }

        /// <summary>
        ///     Recalculates <see cref="StartTime" /> and <see cref="EndTime" /> based on all stored values.
        /// </summary>
        private void RecalculateStartAndEndTimes()
        {
            // Views with no time points are ignored. The first and last entries are taken as each
            // view's earliest and latest time. For example, views spanning 08:00–10:00 and
            // 09:00–12:00 give 08:00 to 12:00.
            IEnumerable<ViewStateBase> plottedValues = Children.Where(a => a.Time.Count > 0);
            if (plottedValues.Count() > 0)
            {
                StartTime = plottedValues.Min(a => a.Time.First());
                EndTime = plottedValues.Max(a => a.Time.Last());
            }
            else
                StartTime = EndTime = DateTime.MinValue;
        }

        /// <summary>
        ///     Recalculates all view values that may be affected by <see cref="ViewStateBase.Unit" /> changed events.
        /// </summary>
        /// <param name="view">The <see cref="ViewStateBase" /> that has changed.</param>
        /// <param name="args">The <see cref="PropertyChangedEventArgs" /> that describe the changed property.</param>
        protected override void OnViewPropertyChanged(ViewStateBase view, PropertyChangedEventArgs args)
        {
            base.OnViewPropertyChanged(view, args);

            switch (args.PropertyName)
            {
                case "Modified":
                    if (view.Modified)
                        UpdateLastUser();
                    break;
                case "Unit":
                    if (CoolingFlags != null)
                    {
                        // The cooling thresholds follow the most recently changed temperature
                        // unit.
                        if (view.Unit.Type == UnitType.Temperature)
                            CoolingFlags.Unit = view.Unit;

                        RecalculateCoolingFlags();
                    }

                    // Assigning Unit on other states raises this handler again. The changing flag
                    // stops that cascade from recursing.
                    if (!changing)
                    {
                        changing = true;
                        DatasetViewState dataView = view as DatasetViewState;
                        RateUnit newRate = view.Unit as RateUnit;

                        // A rate unit on a time-based dataset is copied to every other read-only,
                        // time-based dataset. Each receives its own clone.
                        if (dataView != null && newRate != null && dataView.ViewBaseUnit.Base == UnitBase.Pulses)
                        {
                            foreach (DatasetViewState state in Children.OfType<DatasetViewState>().Where(a => !ReferenceEquals(a, dataView) && a.Unit.IsReadOnly && a.ViewBaseUnit.Base == UnitBase.Pulses))
                                state.Unit = newRate.Clone();
                        }
                        else if (view.Unit.IsReadOnly && !(view.Unit is DerivedUnit))
                        {
                            foreach (ViewStateBase state in Children.Where(a => !ReferenceEquals(a, view) && a.Unit.IsReadOnly && !(a.Unit is DerivedUnit)
                                                                               && UnitExtensions.AllConversionsEU(a.ViewBaseUnit).Contains(view.Unit)))
                                state.Unit = view.Unit;
                        }

                        changing = false;
                        UpdateLastUser();
                    }

                    break;
                case "Values":
                    OnPropertyChanged("Presentation");
                    break;
            }
        }

        /// <summary>
        ///     Adjusts the view collection after an <see cref="ViewStateBase" /> to display values over time.
        /// </summary>
        private void state_ViewPointsChanged(object sender, ViewPointsChangedEventArgs e)
        {
            DatasetViewState dataView;
            RecalculateStartAndEndTimes();
            OnPropertyChanged("Datapoints");

            if ((dataView = sender as DatasetViewState) != null)
                DisplayCoolingFlags(dataView, true);
        }

        /// <summary>
        ///     Adds the contents of a <see cref="Dataset" />.
        /// </summary>
        /// <param name="d"></param>
        public void AddDataset(Dataset d)
        {
            // One view is created per enabled channel. A dataset/channel pair already present is
            // skipped, so adding the same dataset twice adds nothing.
            List<DatasetViewState> additions = new List<DatasetViewState>();

            for (int i = 0; i < d.Device.Channels.Count; ++i)
            {
                //don't duplicate what's already there - order is important since devices may get mixed.
                //don't add the Dataset for disabled channels

                if (!Children.OfType<DatasetViewState>().Any(a => d.Equals(a.Dataset) && a.ChannelIndex == i) &&
                    d.Device.Channels[i].Enabled)
                {
                    DatasetViewState data = new DatasetViewState(d, i, d.Device.Channels[i].DisplayUnit) { Visible = d.Device.Channels[i].Visible, HeaderMode = Children.HeaderMode };
                    // When engineering units are enabled, the channel's display unit becomes the
                    // unit's reference before the unit is assigned to the view.
                    if (d.Device.IsEngineeringUnitEnabled(i))
                    {
                        EngineeringUnit unit = d.Device.Channels[i].EngineeringUnit;
                        unit.ReferenceUnit = d.Device.Channels[i].DisplayUnit;
                        data.Unit = unit;
                    }

                    additions.Add(data);
                }
            }

            // All new views are added in a single AddMany call.
            Children.AddMany(additions);
            OnPropertyChanged("Datapoints");
        }
        /// <summary>
        ///     Removes all cooling flag data if no flags were found. Updates all cooling flag data if flags were found.
        /// </summary>
        public void RecalculateCoolingFlags(Boolean refreshAll = true )
        {
            // With null or empty flags nothing is cleared here; existing annotations stay.
            // Otherwise non-qualifying views lose theirs.
            if (CoolingFlags != null && CoolingFlags.Flags.Count > 0)
            {
                foreach (DatasetViewState state in Children.OfType<DatasetViewState>())
                {
                    // Flags apply only to plain temperature units. Engineering units are excluded,
                    // and so are vapor-temperature devices unless the base unit is a percentage.
                    if (CoolingFlags.DisplayFlags && state.Unit.Type == UnitType.Temperature
                    && !(state.Unit is EngineeringUnit) && !(state.Dataset.Device.Features.DeviceType == SpecialDeviceType.VaporTempDevices && state.ViewBaseUnit.Base != UnitBase.Percent))
                    {
                        DisplayCoolingFlags(state, refreshAll);
                    }
                    else
                        state.CoolingFlags.Clear();
                }
            }
        }

        /// <summary>
        ///     Adds all cooling flag alerts for a single dataset.
        /// </summary>
        /// <param name="state">The dataview to display the flag on.</param>
        /// <param name="refreshAll">Whether to recalculate all flags or just the latest if the current display state is correct</param>
        public void DisplayCoolingFlags( DatasetViewState state, Boolean refreshAll = true )
        {
            // Flags are only placed on temperature views that have values. Each state keeps its
            // annotations keyed by value index, and the count of those annotations says how far
            // through the ordered flag list this view already is.
            if (CoolingFlags != null && state.Values.Count > 0 && state.Unit.Type == UnitType.Temperature)
            {
                // A full refresh, or switching display off, starts over from an empty set.
                // Otherwise the existing annotations are kept and the search resumes with the next
                // flag.
                if (refreshAll || !CoolingFlags.DisplayFlags)
                    state.CoolingFlags.Clear();

                if (!CoolingFlags.DisplayFlags)
                    return;
                
                // index is the position in CoolingFlags.Flags of the next threshold to look for.
                // With 3 flags and 1 annotation already placed, the search resumes at Flags[1].
                int index = state.CoolingFlags.Count;

                //I already have all the flags, good.
                if (index >= CoolingFlags.Flags.Count)
                    return;

                //current flag to search for.
                CoolingFlag currentFlag = CoolingFlags.Flags[index];

                bool wasLow = true;
                // Once some flags are already placed, the earlier rise above the first threshold
                // has been seen, so the resumed search starts armed.
                bool wasHit = index > 0;
                
                //converting this each time is pretty ugly. 
                //It'd be a lot easier if we just had it show up in the conversion to the correct scale in the first place.
                
                //start by converting the threshold to the correct unit - I know that CoolingFlags.Unit is temperature, so this will be fine.
                double threshold = CoolingFlags.Unit.Convert(currentFlag.Threshold, state.Unit);
                // lowestDataPoint is kept in degrees Fahrenheit because the 5 and 2 degree
                // tolerances below are Fahrenheit differences. MaxValue means no low point has
                // been recorded yet.
                double lowestDataPoint = double.MaxValue;

                //previous cool point
                VSAnnotation previousCool = null;

                //current cool point
                VSAnnotation coolFlag = null;

                string flagText = Properties.Resources.CoolingThresholdFlag;
                int startIndex = 0;
                // Resume one value after the last annotated index. Keys are value indices, so this
                // never adds a key that already exists.
                if (index > 0)
                    startIndex = state.CoolingFlags[state.CoolingFlags.Keys.Max()].Index + 1;
                else
                    startIndex = 0;

                int max = state.Values.Count;
                for (int i = startIndex; i < max; ++i)
                {
                    double current = state.Values[i].Value;

                    if (i - 1 >= 0)
                    {
                        double previous = state.Values[i - 1].Value;

                        // A crossing only counts after the series has first been above the current
                        // threshold. Until then the loop just watches for that rise.
                        if (!wasHit)
                        {
                            wasHit = current > threshold;
                            continue;
                        }
                        else
                        {
                            double prevF = state.Unit.Convert(previous, VelleNix.Units.TemperatureF.Instance);
                            double currF = state.Unit.Convert(current, VelleNix.Units.TemperatureF.Instance);
                            // For the first flag of a sequence, the drop must be falling at this
                            // sample (current below previous) to qualify.
                            if (index == 0)
                                wasLow = current < previous;
                            else
                            {
                                // The tolerance is 5 °F at or above 40 °F and 2 °F below it.
                                // wasLow stays true only while the previous value is within that
                                // margin of the lowest point seen since the last crossing.
                                if (currF >= 40)
                                {
                                    wasLow = wasLow && ((prevF - lowestDataPoint) <= 5);  //if the same threshold is breached 2 times in a row => it is counted only once until the lowest point before the next time it is breached is more than 5 degrees apart from the temperature prior to crossing the threshold
                                }
                                else
                                {
                                    wasLow = wasLow && ((prevF - lowestDataPoint) <= 2);
                                }

                                if (prevF < lowestDataPoint)
                                    lowestDataPoint = prevF;
                            }
                        }

                    }

                    // A crossing is recorded when the series was armed, is still falling as
                    // required, and has reached or dropped below the current threshold.
                    if (wasHit && wasLow)
                    {
                        if (current <= threshold)
                        {
                            //we've crossed a threshold -> needs annotation
                            string duration = (previousCool != null) ? "\n" + (state.Time[i] - state.Time[previousCool.Index]).ToString() : string.Empty;
                            coolFlag = new VSAnnotation(i, string.Format(flagText, currentFlag.Name, current, state.Unit.Label,
                                                                                       state.Time[i].ToString(Helpers.GetDateTimeFormat()), duration));
                            state.CoolingFlags.Add(i, coolFlag);

                            // After the last flag, the sequence restarts at the first flag. It
                            // must rise above that threshold again before it can be flagged, and
                            // the low point is forgotten.
                            if (++index >= CoolingFlags.Flags.Count)
                            {
                                wasHit = false;
                                index = 0;
                                lowestDataPoint = double.MaxValue;
                            }
                            else
                                lowestDataPoint = state.Unit.Convert(current, VelleNix.Units.TemperatureF.Instance);

                            currentFlag = CoolingFlags.Flags[index];
                            threshold = CoolingFlags.Unit.Convert(currentFlag.Threshold, state.Unit);
                            previousCool = coolFlag;
                        }
                    }
                    else
                    {
                        // A break in the sequence always returns to the first flag. Arming is
                        // dropped only when the value is below that first threshold, so a value
                        // still above it can start a new sequence right away.
                        if (current < CoolingFlags.Unit.Convert(CoolingFlags.Flags[0].Threshold, state.Unit))
                            wasHit = false;

                        index = 0;
                        currentFlag = CoolingFlags.Flags[index];
                        threshold = CoolingFlags.Unit.Convert(currentFlag.Threshold, state.Unit);
                        previousCool = null;
                        lowestDataPoint = double.MaxValue;
                    }
                }
            }
        }

        /// <summary>
        ///     Updates all string binding values to current values in current thread UI language.
        /// </summary>
        public virtual void RefreshLocalization()
        {
            OnPropertyChanged(string.Empty);
            Children.UpdateDateTimeFormat();
            Children.UnitView.RefreshLocalization();
        }

        /// <summary>
        ///     Updates cached display values that may have changed due to user preferences.
        /// </summary>
        public virtual void UpdateTimeFormat()
        {
            RecalculateCoolingFlags();
            OnPropertyChanged("CreatedDate");
            OnPropertyChanged("ModifiedDate");
        }

        /// <summary>
        ///     Auto updates the last user and date of modification.
        /// </summary>
        protected void UpdateLastUser()
        {
            // This does nothing while initializing, so loading and restoring never count as edits.
            if (IsInitializing)
                return;

            LastModifiedUser = App.CurrentUser;
            ModifiedDate = DateTime.Now;
            Modified = true;

            RemoveSign();
        }

        /// <summary>
        ///     Gets a value indicating whether no automatic title naming method is selected.
        /// </summary>
        protected Boolean UserDefaultTitle
        {
            get { return (Properties.Settings.Default.GraphTitleNamingMethod == (Int32)GraphNamingMethod.None); }
        }

        /// <summary>
        ///     Gets the default title for the current graph.
        /// </summary>
        /// <returns>Title for the current graph.</returns>
        protected String GetDefaultTitle()
        {
            GraphNamingMethod method = (GraphNamingMethod)Properties.Settings.Default.GraphTitleNamingMethod;
            switch (method)
            {
                // Unknown setting values are treated like None.
                default:
                case GraphNamingMethod.None:
                    {
                        return Properties.Resources.UntitledReport;
                    }
                case GraphNamingMethod.Automatic:
                    {
                        // Automatic naming only arms when at least one include option is set. The
                        // real title is built in ViewStateAdded.
                        if (Properties.Settings.Default.GraphNamingInclude > 0)
                            _SetReportTitle = true;
                        return Properties.Resources.UntitledReport;
                    }
                case GraphNamingMethod.Prompt:
                    {
                        // Prompt mode shows a modal dialog while the report is being constructed.
                        // Cancelling keeps the placeholder title.
                        InputDialog dialog = new InputDialog(String.Empty, Properties.Resources.ChooseAReportTitle, Properties.Resources.UntitledReport);
                        if (dialog.ShowDialog() == true)
                            return dialog.Input;
                        else
                            return Properties.Resources.UntitledReport;
                    }
            }
        }

        /// <summary>
        ///     Adds the specified time marker to the plots at the specific time.
        /// </summary>
        /// <param name="marker">The time marker to add to the plot.</param>
        protected virtual void ProcessAddTimeMarker(TimeMarker marker)
        {
        }

        /// <summary>
        ///     Removes the specified time marker from the plots.
        /// </summary>
        /// <param name="marker">The time marker to remove from the plot.</param>
        protected virtual void ProcessRemoveTimeMarker(TimeMarker marker)
        {
        }

        #region ISerializable Members

        /// <summary>
        ///     Stores this object in the serialization stream.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            if (ctxt.State == StreamingContextStates.Persistence)
                DebugOut.WriteLine("Serialized", "Serialized Report to MTFF");
            else
                DebugOut.WriteLine("Serialized", "Serialized Report to Stream");
            info.AddValue("Comment", Comment);
            info.AddValue("CreatedDate", CreatedDate.ToUniversalTime());
            info.AddValue("ModifiedDate", ModifiedDate.ToUniversalTime());
            info.AddValue("CreatedBy", CreationUser);
            info.AddValue("LastModifiedUser", LastModifiedUser);
            info.AddValue("Title", Title);
            info.AddValue("Presentation", (ctxt.Context as ISerializerDestination).StoreObject(Children));
            info.AddValue("SignedUser", SignedUser);
            info.AddValue("Version", MTReport.CURRENT_DESERIALIZATION_VERSION);
            info.AddValue("PasswordHash", _passHash);
            info.AddValue("CoolingFlags", CoolingFlags);
            // Markers are written only when there are any. The reader treats a missing entry as
            // none.
            if (TimeMarkerCollections.Count > 0)
                info.AddValue("TimeMarkerCollections", TimeMarkerCollections.ToArray());

        }

        #endregion ISerializable Members

        #region Saving
        /// <summary>
        ///     Gets or sets an object that when serialized saves data about the CollectionSaver.
        /// </summary>
        public ByteBinSerializerHelper CollectionSaver
        {
            get { return _CollectionSaver; }
            set
            {
                if (value == _CollectionSaver)
                    return;

                _CollectionSaver = value;
                OnPropertyChanged("CollectionSaver");
            }
        }

        public SaveDestination LastSaveDestination
        {
            get { return _LastSaveDestination; }
            set { _LastSaveDestination = value; }
        }

        public String LastSaveLocation
        {
            get { return _LastSaveLocation; }
            set { _LastSaveLocation = value; }
        }

        public Boolean Saved
        {
            get { return _Saved; }
            set { _Saved = value; }
        }

        public void Save(String fileName)
        {
            LastSaveLocation = fileName;
            Save(SaveDestination.File, null);
        }

        public void Save()
        {
            Save(LastSaveDestination);
        }

        public void Save(SaveDestination destination, RPTDirectory folder = null)
        {
            // A report edited after signing (WasSigned) loses its signature before being written,
            // so the saved copy never carries a stale signature.
            if (WasSigned)
            {
                IsSigned = false;
                SignedUser = null;
            }

            switch (destination)
            {
                case SaveDestination.File:
                {
                    MTFFReport mtff = new MTFFReport(this);
                    mtff.Save(LastSaveLocation);
                    break;
                }
                case SaveDestination.Database:
                    DatabaseManager.ImportReport(this, folder);
                    break;
                case SaveDestination.Collection:
                    // A Collection destination requires CollectionSaver to be set.
                    CollectionSaver.UpdateReport(this);
                    break;
            }

            // Save() reuses this destination. For File it also reuses LastSaveLocation, which
            // Save(fileName) sets first.
            LastSaveDestination = destination;
            Saved = true;
        }

        public virtual String PreviewText
        {
            get { return String.Format(Properties.Resources.AddToReportPreviewTextFormat, Title); }
        }

        /// <summary>
        /// Sign sets the signature, then saves. If the save throws, the error is shown, all three
        /// signature values are restored and false is returned.
        /// </summary>
        public bool Sign(Signature toSign)
        {
            Signature previous = SignedUser;
            bool wasSigned = WasSigned;
            bool isSigned = IsSigned;
            try
            {
                SignedUser = toSign;
                WasSigned = false;
                IsSigned = true;
                Save();                
                return true;
            }
            catch(Exception ex)
            {
                MessageBox.Show(String.Format(Properties.Resources.ErrorOccurredWhileSavingFormat, ExtensionMethods.GetInnerMessage(ex)),
                                Properties.Resources.UnableToSave, MessageBoxButton.OK, MessageBoxImage.Error);
                SignedUser = previous;
                WasSigned = wasSigned;
                IsSigned = isSigned;
                return false;
            }
        }

        public void RemoveSign()
        {
            // The signature is dropped but remembered through WasSigned. The next Save clears
            // SignedUser.
            if (IsSigned)
            {
                IsSigned = false;
                WasSigned = true;
            }
        }

        /// <summary>
        /// IsLocked and Lock go through SignedUser, so locking requires a signature. A blank or
        /// whitespace password is rejected.
        /// </summary>
        public void Lock(String password)
        {
            if (IsLocked)
                throw new InvalidOperationException(Properties.ExceptionsRes.ReportAlreadyLocked);
            if (String.IsNullOrWhiteSpace(password))
                throw new InvalidOperationException(Properties.ExceptionsRes.CannotLockWithEmptyPassword);

            string oldHash = _passHash;
            string oldUser = LastModifiedUser;
            DateTime oldTime = ModifiedDate;
            bool initialSignLocked = SignedUser.IsLocked;
            // The hash is set before locking and the save happens last. If anything throws, the
            // hash, the lock state, the user and the date are put back, and the exception is not
            // rethrown.
            try
            {
                _passHash = Secure.GetBasicHashAsString(password);

                Lock();
                LastModifiedUser = App.CurrentUser;
                ModifiedDate = DateTime.Now;
                Save();
            }
            catch
            {
                _passHash = oldHash;
                if (!initialSignLocked)
                    Unlock();
                LastModifiedUser = oldUser;
                ModifiedDate = oldTime;
            }
            finally
            {
                // IsLocked is computed from SignedUser, so the change has to be announced by hand.
                OnPropertyChanged("IsLocked");
            }
        }

        public bool VerifyPassword(String password)
        {
            byte[] savedHash = Convert.FromBase64String(_passHash);
            byte[] providedHash = Secure.GetBasicHash(password);

            return savedHash.ByteArraySequenceEqual(providedHash);
        }

        public bool Unlock(String password)
        {
            if (!IsLocked)
                throw new InvalidOperationException(Properties.ExceptionsRes.TheReportIsNotLocked);

            byte[] savedHash = Convert.FromBase64String(_passHash);
            byte[] providedHash = Secure.GetBasicHash(password);
            // Hashes are compared byte by byte against the stored Base64 hash. A wrong password
            // returns false and changes nothing.
            if (savedHash.ByteArraySequenceEqual(providedHash))
            {
                Unlock();
                // A successful unlock counts as an edit. It marks the report modified and, through
                // RemoveSign, drops an active signature.
                UpdateLastUser();
                OnPropertyChanged("IsLocked");
                return true;
            }

            return false;
        }

        protected virtual void Lock()
        {
            SignedUser.Lock();
        }

        protected virtual void Unlock()
        {
            SignedUser.Unlock();
        }
        #endregion Saving

        /// <summary>
        /// Copies the report into a new Excel workbook. The export runs on the UI thread at
        /// Background priority, and a calling worker thread waits for it; errors pass to the caller.
        /// </summary>
        public void CopyToExcel(Int32 maxRows, Boolean displayChart, Boolean crop)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                new LORRIRIA.Exporters.ExcelExporter(this)
                {
                    MaxRowsPerWorksheet = maxRows,
                    GenerateChart = displayChart,
                    CropToSelected = crop
                }.Export();
                Secure.WriteToAuditTrail(String.Format(Properties.AuditTrailRes.CopiedDataToExcelFormat, Title));
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        ///     Performs all high level clean up on this item.
        /// </summary>
        public override void Dispose()
        {
            _IsDisposed = true;
            // Markers are unhooked and passed to ProcessRemoveTimeMarker so subclasses can remove
            // them from their plots.
            _timeMarkerCollections.CollectionChanged -= TimeMarkerCollections_CollectionChanged;

            ProcessRemovedTimeMarkerCollections(TimeMarkerCollections);

            base.Dispose();
        }

        #region TimeMarker Events
        private void TimeMarkerCollections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                ProcessNewTimeMarkerCollections(e.NewItems.Cast<TimeMarkerCollection>());

            if (e.OldItems != null)
                ProcessRemovedTimeMarkerCollections(e.OldItems.Cast<TimeMarkerCollection>());
        }

        /// <summary>
        ///     Processes and adds new TimeMarkerCollections.
        /// </summary>
        /// <param name="collections">The new TimeMarkerCollections to add.</param>
        private void ProcessNewTimeMarkerCollections(IEnumerable<TimeMarkerCollection> collections)
        {
            foreach (TimeMarkerCollection collection in collections)
            {
                foreach (TimeMarker marker in collection.Markers)
                {
                    ProcessAddTimeMarker(marker);
                    marker.PropertyChanged += object_PropertyChanged;
                }

                collection.PropertyChanged += object_PropertyChanged;
                collection.Markers.CollectionChanged += Markers_CollectionChanged;
            }
        }

        /// <summary>
        ///     Removes the specified TimeMarkerCollections.
        /// </summary>
        /// <param name="collections">The TimeMarkerCollections to remove.</param>
        private void ProcessRemovedTimeMarkerCollections(IEnumerable<TimeMarkerCollection> collections)
        {
            foreach (TimeMarkerCollection collection in collections)
            {
                foreach (TimeMarker marker in collection.Markers)
                {
                    ProcessRemoveTimeMarker(marker);
                    marker.PropertyChanged -= object_PropertyChanged;
                }

                collection.PropertyChanged -= object_PropertyChanged;
                collection.Markers.CollectionChanged -= Markers_CollectionChanged;
            }
        }

        private void Markers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (TimeMarker marker in e.NewItems)
                {
                    ProcessAddTimeMarker(marker);
                    marker.PropertyChanged += object_PropertyChanged;
                }
            }

            if (e.OldItems != null)
            {
                foreach (TimeMarker marker in e.OldItems)
                {
                    ProcessRemoveTimeMarker(marker);
                    marker.PropertyChanged -= object_PropertyChanged;
                }
            }
        }

        private void object_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateLastUser();
        }
        #endregion TimeMarker Events

        /// <summary>
        ///     Gets string time based on minimum rate.
        /// </summary>
        /// <param name="minRate">The significant minimum rate.</param>
        /// <returns>The adjusted time format string.</returns>
		public static String GetTimeBaseString( Double minRate )
		{
            String sigDigits = null;
			// Only rates below 1 add fractional digits. Rates of 1 or more keep the default
			// format.
			if (minRate < 1.0)
				sigDigits = new String('f', GetNumberofSigDigits(minRate));

			String timeBaseString = Helpers.GetTimeFormat(); //default to the general datetime
			if (sigDigits != null)
			{
				// Zero digits leaves the default format. The fraction follows the seconds, so
				// HH:mm:ss with 0.25 s readings becomes HH:mm:ss.ff.
				if (sigDigits.Length > 0)
					timeBaseString = Regex.Replace(timeBaseString, "(s+)", @"$1." + sigDigits);
			}

			return timeBaseString;
		}

		/// <summary>
		/// Gets the time format string for the smallest of a set of rates
		/// </summary>
		/// <param name="rates">Set of rates</param>
		/// <returns>The adjusted time format string.</returns>
        protected static String GetTimeBaseString(IEnumerable<Double> rates)
		{
			//find the smallest measurable values
			double minFreq = 1;
			// An empty set falls back to 1, which gives the default format.
			if (rates.ToArray().Count() != 0)
				minFreq = rates.Min();

			return GetTimeBaseString(minFreq);
		}

        /// <summary>
        ///     Searches and returns the number of significant digits.
        /// </summary>
        /// <param name="value">The double to search for significant digits.</param>
        /// <returns>Integer indicating number of digits that come after the decimal.</returns>
        public static Int32 GetNumberofSigDigits( Double value )
        {
            // Zero would never leave the loop on its own.
            if (value == 0d)
                return 0;

            double initValue = value;
            double test = value - (int)value;
            var sigDigits = 0;

            // For a positive value below 1, the fractional part equals the value, so the loop
            // runs. Each pass shifts one decimal left until the fraction falls below the original
            // value. For example, 0.25 gives 2.5 and then 25, returning 2; 0.5 returns 1; 2.5
            // returns 0.
            while (test >= initValue)
            {
                value *= 10;

                // The result is capped at 4 digits.
                if (++sigDigits >= 4)
                    break;

                test = value - (int)value;
            }

            return sigDigits;
        }
	}
}
