/*
 * A statistics report that keeps a list of Statistic objects in step with a WPF StatisticsWindow.
 * Each statistic becomes a column in the statistics grid, each view state becomes a row, and each
 * distinct dataset gets one summary in the dataset grid. SetDefaults builds the window and columns
 * and must run before FinalizeInit, which fills the sterilization rows, hooks the dataset-grid
 * column watchers and ends initialization. After that, changes to the Statistics collection add
 * and remove columns, and width or order changes on loaded grids call UpdateLastUser.
 * Serialization stores the statistics plus each grid's column widths and display indices, restored
 * by column index.
 */
#region Usings

using VelleNix;
using MTCommon.Extensions;
using ObdaLio;
using MTCommon;
using MTCommon.Extensions;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Reports.Statistics.StatTypes;
using LORRIRIA.UsageStatistics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

#endregion

namespace LORRIRIA.Reports.Statistics
{
    [Serializable]
    public class MTStatisticsView : MTReport
    {
        #region Fields

        /// <summary>
        /// Backing store for Statistics; SetDefaults replaces it and subscribes
        /// Statistics_CollectionChanged to the new collection.
        /// </summary>
        private ObservableCollection<Statistic> statistics;
        /// <summary>
        /// Each SetDefaults call creates a new window. Every constructor path calls SetDefaults
        /// exactly once before anything reads this field.
        /// </summary>
        private StatisticsWindow _window;
        /// <summary>
        /// Holds one entry per SterilizationStatistic whose DisplayData is true; entries are
        /// disposed when removed.
        /// </summary>
        private readonly ObservableCollection<SterilizationData> _sterilizationInfo = new ObservableCollection<SterilizationData>();
        /// <summary>
        /// Key names used by both GetObjectData and the deserialization constructor, so changing
        /// one breaks loading of saved reports.
        /// </summary>
        private const string STATISTICS = "Statistics";

        #endregion

        #region Fields

        private const string COL_WIDTHS = "ColWidths";
        private const string COL_LOCATIONS = "ColLocations";
        private const string DS_COL_WIDTHS = "DatasetColWidths";
        private const string DS_COL_LOCATIONS = "DatasetColLocations";

        #endregion

        #region Fields

        /// <summary>
        /// Stays true until FinalizeInit runs. While it is true, AddColumn skips sterilization
        /// entries, because FinalizeInit adds them all in one pass and would otherwise duplicate
        /// them.
        /// </summary>
        private bool _isInitializing = true;

        #endregion

        #region Constructors

        /// <summary>
        /// SetDefaults attaches the change handler only after the collection is filled, so the
        /// initial default statistics are recorded in usage stats here rather than by
        /// Statistics_CollectionChanged.
        /// </summary>
        private MTStatisticsView(bool useDefaultStats)
        {
            if (UserDefaultTitle)
            {
                _title = Properties.Resources.UntitledStatistics;
            }

            if (useDefaultStats)
            {
                var defaultStatsCopy = Preferences.DefaultStatistics.DeepCopy();

                SetDefaults(defaultStatsCopy);

                foreach (var stat in defaultStatsCopy)
                {
                    StatisticsManager.UsageStats.AppendStatisticUse(stat);
                }
            }
        }

        /// <summary>
        /// Starts with the preference defaults and no rows.
        /// </summary>
        public MTStatisticsView() : this(true)
        {
            FinalizeInit();
        }

        /// <summary>
        /// A report that is itself a statistics report passes false, so the defaults are skipped
        /// and its own statistics are used instead. Any other report, or null, gets the defaults.
        /// For a null report, rows and summaries are built from the existing Children.
        /// </summary>
        public MTStatisticsView(MTReport report) : this(report == null || report.Type != ReportType.Statistics)
        {
            if (report != null)
            {
                if (report.Type == ReportType.Statistics) SetDefaults((report as MTStatisticsView).Statistics);

                Children = report.Children;
                CoolingFlags = report.CoolingFlags;
                IsReadOnly = report.IsReadOnly;
            }
            else
            {
                foreach (var view in Children)
                {
                    AddRow(view);
                    AddDatasetSummary(view);
                }
            }

            FinalizeInit();

            // Only read-only reports are forced back to unmodified after construction.
            if (IsReadOnly) Modified = false;
        }

        /// <summary>
        /// Starts with the default statistics and adds the given dataset before initialization
        /// ends.
        /// </summary>
        public MTStatisticsView(Dataset dataset) : this(true)
        {
            AddDataset(dataset);
            FinalizeInit();
        }

        #endregion

        #region Fields

        /// <summary>
        /// One row per view state. Each row indexes its Stats by statistic UniqueName, which the
        /// column bindings rely on.
        /// </summary>
        private ObservableCollection<StatisticsGridRow> _statlist = new ObservableCollection<StatisticsGridRow>();
        private readonly DatasetSummaryCollection _datasetSummaries = new DatasetSummaryCollection();
        /// <summary>
        /// Tracks the statistic columns only, not the last column, so RemoveColumn can find a
        /// column by its Tag.
        /// </summary>
        private List<TaggableDataGridTextColumn> DisplayIndices = new List<TaggableDataGridTextColumn>();

        #endregion

        #region Constructors

        //Used in Report Manager
        protected MTStatisticsView(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
        {
            // SetDefaults must come first so that _window and its statistic columns exist before
            // the saved widths and display indices are applied to them.
            var stats = (Statistic[])info.GetValue(STATISTICS, typeof(Statistic[]));
            SetDefaults(stats);

            // Saved column data is applied by position; only the shorter array's length is used.
            // For example, three widths and two locations restore only columns 0 and 1.
            if (DeserializationVersion > 4)
            {
                var colwidths = (int[])info.GetValue(COL_WIDTHS, typeof(int[]));
                var collocations = (int[])info.GetValue(COL_LOCATIONS, typeof(int[]));

                if (colwidths != null && collocations != null)
                    for (var i = 0; i < Math.Min(colwidths.Length, collocations.Length); i++)
                    {
                        _window.StatGrid.Columns[i].Width = new DataGridLength(colwidths[i]);
                        _window.StatGrid.Columns[i].DisplayIndex = collocations[i];
                    }
            }

            // Dataset grid layout is read only for versions 7 and above; older data keeps the
            // grid's default layout.
            if (DeserializationVersion > 6) // 7 is the deserialization version that added these two members
            {
                var dswidths = (int[])info.GetValue(DS_COL_WIDTHS, typeof(int[]));
                var dslocs = (int[])info.GetValue(DS_COL_LOCATIONS, typeof(int[]));

                if (dswidths != null && dslocs != null)
                {
                    for (var i = 0; i < Math.Min(dswidths.Length, dslocs.Length); i++)
                    {
                        _window.DatasetGrid.Columns[i].Width = new DataGridLength(dswidths[i]);
                        _window.DatasetGrid.Columns[i].DisplayIndex = dslocs[i];
                    }
                }
            }

            // Loading must not leave the report flagged as changed. FinalizeInit runs later, from
            // OnDeserialized.
            Modified = false;
        }

        #endregion

        #region Properties

        public ObservableCollection<Statistic> Statistics
        {
            get
            {
                return statistics;
            }
            private set
            {
                statistics = value;
            }
        }

        public ObservableCollection<SterilizationData> SterilizationInfo { get { return _sterilizationInfo; } }

        /// <summary>
        /// True as soon as at least one sterilization entry exists.
        /// </summary>
        public bool DisplaySterilizationInfo { get { return SterilizationInfo.Count > 0; } }

        public override ReportType Type => ReportType.Statistics;

        public ObservableCollection<StatisticsGridRow> StatList
        {
            get { return _statlist; }
            set
            {
                // A reference-equal assignment is ignored, so no change notification is raised.
                if (value == _statlist) return;
                _statlist = value;
                OnPropertyChanged(nameof(StatList));
            }
        }

        public DatasetSummaryCollection DatasetSummaries { get { return _datasetSummaries; } }

        protected override bool IsInitializing { get { return _isInitializing; } }

        #endregion

        #region Methods

        public override void RefreshLocalization()
        {
            base.RefreshLocalization();
            foreach (var stat in Statistics) stat.RefreshLocalization();
        }

        /// <summary>
        /// Rows and summaries are refreshed so time-formatted values are redrawn in the new format.
        /// </summary>
        public override void UpdateTimeFormat()
        {
            base.UpdateTimeFormat();
            DatasetSummaries.Refresh();
            foreach (var row in StatList) row.Refresh();
        }

        /// <summary>
        /// Depends on _window having been created by SetDefaults. Statistic columns get their
        /// watchers in AddColumn; the dataset grid's fixed columns are hooked here.
        /// </summary>
        private void FinalizeInit()
        {
            //Add to Sterilization Info Grid
            foreach (var stat in Statistics.OfType<SterilizationStatistic>().Where((a) => a.DisplayData))
            {
                SterilizationInfo.Add(new SterilizationData(Children, stat));
            }


            //Monitor Dataset Information
            foreach (var column in _window.DatasetGrid.Columns)
            {
                DependencyPropertyDescriptor.FromProperty(DataGridColumn.ActualWidthProperty, typeof(DataGridColumn)).AddValueChanged(column, DatasetGridColumnPropertyChanged);
                DependencyPropertyDescriptor.FromProperty(DataGridColumn.DisplayIndexProperty, typeof(DataGridColumn)).AddValueChanged(column, DatasetGridColumnPropertyChanged);
            }

            _isInitializing = false;
        }

        /// <summary>
        /// Each statistic's column is inserted before the grid's last column in list order. The
        /// initializing flag is still true here, so no sterilization entries are created.
        /// </summary>
        private void SetDefaults(IEnumerable<Statistic> newItems)
        {
            _window = new StatisticsWindow { DataContext = this };

            Statistics = new ObservableCollection<Statistic>(newItems);
            Statistics.CollectionChanged += Statistics_CollectionChanged;

            foreach (var stat in Statistics)
            {
                AddColumn(stat);
            }
        }

        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            FinalizeInit();
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext ctxt)
        {
            base.GetObjectData(info, ctxt);

            var stats = Statistics.ToArray();
            // The last column is excluded because AddColumn always inserts statistic columns
            // before it. For example, four statistics plus that column give Count 5 and arrays of
            // length 4.
            var statcols = _window.StatGrid.Columns.Count - 1; //Not time col
            var dscols = _window.DatasetGrid.Columns.Count;
            var widths = new int[statcols];
            var locations = new int[statcols];
            var dswidths = new int[dscols];
            var dslocations = new int[dscols];
            // An unloaded window has no laid-out widths, so it is measured first to give
            // ActualWidth real values. The column watchers ignore this because the grids are not
            // loaded. Widths are truncated to int.
            if (!_window.IsLoaded) _window.Measure(new Size(double.PositiveInfinity, 1500));
            for (var i = 0; i < statcols; i++)
            {
                widths[i] = (int)_window.StatGrid.Columns[i].ActualWidth;
                locations[i] = _window.StatGrid.Columns[i].DisplayIndex;
            }

            for (var i = 0; i < dscols; i++)
            {
                dswidths[i] = (int)_window.DatasetGrid.Columns[i].ActualWidth;
                dslocations[i] = _window.DatasetGrid.Columns[i].DisplayIndex;
            }

            info.AddValue(STATISTICS, stats);
            info.AddValue(COL_WIDTHS, widths);
            info.AddValue(COL_LOCATIONS, locations);
            info.AddValue(DS_COL_WIDTHS, dswidths);
            info.AddValue(DS_COL_LOCATIONS, dslocations);
        }

        #endregion

        #region Update Functions

        /// <summary>
        /// A Replace action carries both NewItems and OldItems, so it adds the new column and
        /// removes the old one.
        /// </summary>
        private void Statistics_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (Statistic s in e.NewItems)
                {
                    StatisticsManager.UsageStats.AppendStatisticUse(s);
                    AddColumn(s);
                }

            if (e.OldItems != null)
                foreach (Statistic s in e.OldItems)
                {
                    RemoveColumn(s);
                }

            UpdateLastUser();
        }

        /// <summary>
        /// The row shares the whole Statistics collection and computes over the view clipped to the
        /// report's date range.
        /// </summary>
        private void AddRow(DSViewStates.ViewStateBase view)
        {
            var clippedDataset = new ClippedDatasetVM(view, Children.DateRangeVM);
            _statlist.Add(new StatisticsGridRow(Statistics, clippedDataset));
        }

        private void AddDatasetSummary(DSViewStates.ViewStateBase view)
        {
            // Only DatasetViewState views get a summary, and only one per Dataset, even when
            // several views show the same dataset.
            if (view is DatasetViewState datasetViewState && !DatasetSummaries.Any(a => a.Dataset == datasetViewState.Dataset))
            {
                var summary = new DatasetSummaryVM(Children, datasetViewState, Children.DateRangeVM);
                _datasetSummaries.Add(summary);
            }

        }

        private void AddColumn(Statistic s)
        {
            // After initialization, a newly added sterilization statistic with DisplayData set
            // gets its entry at once.
            if (!IsInitializing)
            {

                var stat = s as SterilizationStatistic;
                if (stat != null)
                {
                    //Add to sterilization grid
                    if (((SterilizationStatistic)s).DisplayData)
                        SterilizationInfo.Add(new SterilizationData(Children, stat));
                }
            }

            // The binding paths index the row's Stats by UniqueName: Result is displayed and Value
            // is sorted on.
            var taggableCol = new TaggableDataGridTextColumn
            {
                Tag = s,
                Binding = new CultureAwareBinding("Stats[" + s.UniqueName + "].Result"),
                SortMemberPath = "Stats[" + s.UniqueName + "].Value",
                HeaderStyle = _window.StatGrid.Resources["RotatedHeaderStyle"] as Style,
            };
            // The header is bound to the statistic's Name, so renames and localization changes
            // update the header.
            BindingOperations.SetBinding(taggableCol, DataGridColumn.HeaderProperty, new CultureAwareBinding(nameof(s.Name)) { Source = s });
            
            // Inserting at Count-1 keeps the last column last; Math.Max gives index 0 on an empty
            // grid. For example, with 3 columns the new one goes in at index 2.
            _window.StatGrid.Columns.Insert(Math.Max(_window.StatGrid.Columns.Count - 1, 0), taggableCol);
            DisplayIndices.Add(taggableCol);
            DependencyPropertyDescriptor.FromProperty(DataGridColumn.ActualWidthProperty, typeof(DataGridColumn)).AddValueChanged(taggableCol, ColumnPropertyChanged);
            DependencyPropertyDescriptor.FromProperty(DataGridColumn.DisplayIndexProperty, typeof(DataGridColumn)).AddValueChanged(taggableCol, ColumnPropertyChanged);
            // Rows created earlier need the new statistic added too; rows created later receive it
            // through the shared collection.
            foreach (var row in _statlist)
                row.AddStatistic(s);
            // This subscription is paired with the unsubscribe in RemoveColumn.
            s.PropertyChanged += stat_PropertyChanged;
        }

        private void stat_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A DisplayData change toggles the sterilization entry. Every property change still
            // counts as a user update.
            if (e.PropertyName == "DisplayData")
            {
                var stat = sender as SterilizationStatistic;
                if (stat != null)
                {
                    ProcessSterilizationStatDisplayChanged(stat);
                }
            }
            UpdateLastUser();
        }

        private void ProcessSterilizationStatDisplayChanged(SterilizationStatistic stat)
        {
            if (stat.DisplayData)
                SterilizationInfo.Add(new SterilizationData(Children, stat));
            else
                RemoveSterilizationData(stat);
        }

        private void RemoveSterilizationData(SterilizationStatistic stat)
        {
            var data = SterilizationInfo.FirstOrDefault(a => a.Statistic == stat);
            if (data != null)
            {
                // The entry is disposed before it leaves the collection.
                data.Dispose();
                SterilizationInfo.Remove(data);
            }
        }

        private void DatasetGridColumnPropertyChanged(object sender, EventArgs e)
        {
            // Changes made before the grid is loaded, such as initial layout or the measurement in
            // GetObjectData, are ignored.
            if (_window.DatasetGrid.IsLoaded) UpdateLastUser();
        }

        private void ColumnPropertyChanged(object sender, EventArgs e)
        {
            if (_window.StatGrid.IsLoaded) UpdateLastUser();
        }

        private void RemoveColumn(Statistic s)
        {
            //Remove from sterilization grid
            SterilizationStatistic stat = s as SterilizationStatistic;
            if (stat != null)
            {
                RemoveSterilizationData(stat);
            }
            s.PropertyChanged -= stat_PropertyChanged;

            // The column is found by its Tag, which AddColumn sets to the statistic.
            var toRemove = DisplayIndices.FirstOrDefault(a => a.Tag == s);
            _window.StatGrid.Columns.Remove(toRemove);
            DisplayIndices.Remove(toRemove);

            // The watchers are removed so the removed column no longer calls into this report.
            DependencyPropertyDescriptor.FromProperty(DataGridColumn.ActualWidthProperty, typeof(DataGridColumn)).RemoveValueChanged(toRemove, ColumnPropertyChanged);
            DependencyPropertyDescriptor.FromProperty(DataGridColumn.DisplayIndexProperty, typeof(DataGridColumn)).RemoveValueChanged(toRemove, ColumnPropertyChanged);

            // Each row's entry is removed by the same UniqueName key that AddColumn's bindings
            // use.
            foreach (var row in _statlist)
                row.Stats.Remove(s.UniqueName);
        }

        private void RemoveDatasetSummary(DSViewStates.ViewStateBase view)
        {
            DatasetSummaryVM toRemove = null;
            // The summary is kept while any other view in Children still shows the same dataset.
            // The removed view is excluded by reference, so the check works whether or not
            // Children still contains it.
            if (view is DatasetViewState datasetViewState && Children.OfType<DatasetViewState>().Count(a => a != datasetViewState && a.Dataset == datasetViewState.Dataset) == 0)
            {
                if ((toRemove = DatasetSummaries.FirstOrDefault(a => a.Dataset == datasetViewState.Dataset)) != null)
                    _datasetSummaries.Remove(toRemove);
            }
        }

        private void RemoveRow(DSViewStates.ViewStateBase view)
        {
            // A row is matched by the view state its clipped view wraps. If no row matches,
            // nothing happens.
            var clipToRemove = _statlist.FirstOrDefault(a => a.View.ViewState == view);
            if (clipToRemove != null)
            {
                clipToRemove.Dispose();
                _statlist.Remove(clipToRemove);
            }
        }

        protected override void ViewStateAdded(IList<DSViewStates.ViewStateBase> addedViews)
        {
            // The base class handles the view first; then each added view gets a row and, where
            // needed, a dataset summary.
            base.ViewStateAdded(addedViews);

            foreach (var view in addedViews)
            {
                AddRow(view);
                this.AddDatasetSummary(view);
            }
        }

        protected override void ViewStateRemoved(IList<DSViewStates.ViewStateBase> removedViews)
        {
            base.ViewStateRemoved(removedViews);

            foreach (var view in removedViews)
            {
                RemoveRow(view);
                this.RemoveDatasetSummary(view);
            }
        }

        #endregion

        #region IReport Overrides

        /// <summary>
        /// The window is the report's displayed content.
        /// </summary>
        public override object Content { get { return _window; } }

        public override void Dispose()
        {
            // Removing through the collection fires Statistics_CollectionChanged, which runs
            // RemoveColumn and unhooks each statistic and column. ToArray is needed because the
            // collection cannot be changed while it is being enumerated.
            foreach (var stat in this.Statistics.ToArray())
            {
                this.Statistics.Remove(stat);
            }

            // These mirror the subscriptions made in FinalizeInit.
            foreach (var column in _window.DatasetGrid.Columns)
            {
                DependencyPropertyDescriptor.FromProperty(DataGridColumn.ActualWidthProperty, typeof(DataGridColumn)).RemoveValueChanged(column, DatasetGridColumnPropertyChanged);
                DependencyPropertyDescriptor.FromProperty(DataGridColumn.DisplayIndexProperty, typeof(DataGridColumn)).RemoveValueChanged(column, DatasetGridColumnPropertyChanged);
            }

            base.Dispose();
        }
        #endregion
    }
}
