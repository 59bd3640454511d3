/*
 * Wraps a dataset folder for a tree view. The first read of Datasets builds preview view models
 * for the folder's datasets, and Datasets_AssociationChanged keeps them in step with the entity
 * collection. Commands open the selected datasets, add them to a report, move them or delete them.
 * InitializeCommandsInternal builds the folder menu and _childCommands, which every
 * DatasetPreviewViewModel receives, so previews created before it runs get null. Move, delete and
 * copy-here checks share one gate: trial not expired, MoveDeleteDatasets permission, and no
 * affected dataset listed in RealtimeAlarming.RealtimeDatasets.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using VelleNix;
using VelleNix.Units;
using ObdaLio.Helpers;
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Graph;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Security;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Docking.Serialization;
using LORRIRIA.Reports.Statistics;

namespace LORRIRIA.DirectoryClasses
{
    /// <summary>
    /// View model for <see cref="DSDirectory"/>s
    /// </summary>
    public class DSDirectoryViewModel : DBDirectoryViewModel
    {
        #region Fields

        /// <summary>
        /// Set once in InitializeCommandsInternal through the private OpenDatasetsCommand setter.
        /// </summary>
        private CommandViewModel _openDatasetsCommand;
        /// <summary>
        /// Null until the DeleteDatasetsCommand getter first runs; that getter builds the command
        /// lazily.
        /// </summary>
        private CommandViewModel _deleteDatasetsCommand;

        /// <summary>
        /// Commands for sub-commands
        /// </summary>
        protected CommandsViewModel _childCommands;

        /// <summary>
        /// Mutable list behind the read-only Datasets wrapper; null until Datasets is first read,
        /// after which Datasets_AssociationChanged adds and removes entries.
        /// </summary>
        private ObservableCollection<DatasetPreviewViewModel> _sets;
        /// <summary>
        /// Starts as an empty collection so CanOpen, CanDelete and Move_CanExecute see a count of
        /// zero rather than null before any selection is made.
        /// </summary>
        private ObservableCollection<DatasetPreviewViewModel> _SelectedSets = new ObservableCollection<DatasetPreviewViewModel>();
        #endregion

        #region constructors

        /// <summary>
        /// Creates a new view model
        /// </summary>
        /// <param name="directory">The old directory to model</param>
        /// <param name="parent">The parent view model</param>
        public DSDirectoryViewModel(DSDirectory directory, DSDirectoryViewModel parent)
            : base(directory, parent) { }

        #endregion

        #region Methods

        /// <summary>
        /// Initialize commands
        /// </summary>
        protected override void InitializeCommandsInternal()
        {
            // The base items are added first, so this folder's entries follow them in _menuItems.
            base.InitializeCommandsInternal();

            // A null entry goes into the menu list, as nulls also do between groups in
            // _childCommands below.
            _menuItems.Add(null);
            // Delete
            var deleteFolder = new CommandViewModel(
        new RelayCommand(nullObj => DatabaseManager.MoveDSFolderToRecycle(Directory), DeleteFolder_CanExecute),
        Resources.DeleteFolder);
            // The name is bound by resource key, in the same way as every other command built
            // here.
            LocalizationHelpers.BindLocalizedStringToObject(deleteFolder, nameof(Resources.DeleteFolder), nameof(deleteFolder.Name));
            // Deleting the folder sends the whole folder to the recycle directory through
            // DatabaseManager; DeleteFolder_CanExecute checks every dataset in it, not just the
            // selection.
            _menuItems.Add(deleteFolder);

            // Open
            OpenDatasetsCommand = new CommandViewModel(
              new RelayCommand(OnOpen, CanOpen),
              Resources.Open);
            // Open ignores its parameter and always opens the selection as a graph, through
            // OnOpen.
            LocalizationHelpers.BindLocalizedStringToObject(OpenDatasetsCommand, nameof(Resources.Open), nameof(OpenDatasetsCommand.Name));

            // Move/delete
            var moveDatasetsCommand = new CommandViewModel(
                new RelayCommand(val => MoveDatasets(SelectedSets.ToArray()), Move_CanExecute),
                Resources.MoveToFolder);
            // The selection is copied with ToArray when the command runs, so changes to
            // SelectedSets during the dialog do not alter what is moved.
            LocalizationHelpers.BindLocalizedStringToObject(moveDatasetsCommand, nameof(Resources.MoveToFolder), nameof(moveDatasetsCommand.Name));

            // New
            var addToNewReport = new OpenReportsCommandViewModel(val => AddSetToReport(val));
            // The command's parameter is passed straight to AddSetToReport, which falls back to
            // the main window's current report when the parameter is not an MTReport.
            LocalizationHelpers.BindLocalizedStringToObject(addToNewReport, nameof(Resources.AddToCurrentReport), nameof(addToNewReport.Name));

            // The graph, grid and statistics commands differ only in the ReportType passed to
            // OpenDatasets; each takes a snapshot of the selection.
            var createGraph = new CommandViewModel(
                new RelayCommand(val => OpenDatasets(ReportType.Graph, SelectedSets.ToArray()), CanOpen),
                Resources.Graph);
            LocalizationHelpers.BindLocalizedStringToObject(createGraph, nameof(Resources.Graph), nameof(createGraph.Name));

            var createGrid = new CommandViewModel(
                new RelayCommand(val => OpenDatasets(ReportType.Grid, SelectedSets.ToArray()), CanOpen),
                Resources.DataTable);
            LocalizationHelpers.BindLocalizedStringToObject(createGrid, nameof(Resources.DataTable), nameof(createGrid.Name));

            var createStats = new CommandViewModel(
                new RelayCommand(val => OpenDatasets(ReportType.Statistics, SelectedSets.ToArray()), CanOpen),
                Resources.StatisticsView);
            LocalizationHelpers.BindLocalizedStringToObject(createStats, nameof(Resources.StatisticsView), nameof(createStats.Name));

            // Its own action is empty; it only carries the three report-type commands as
            // sub-commands, and CanOpen disables it when nothing is selected.
            var createNew = new CommandViewModel(
                new RelayCommand((a) => { }, CanOpen),
                Resources.AddToNewReport,
                new[] { createGraph, createGrid, createStats });

            LocalizationHelpers.BindLocalizedStringToObject(createNew, nameof(Resources.AddToNewReport), nameof(createNew.Name));

            // Reading DeleteDatasetsCommand here creates that command on the spot. Order: open,
            // add to report, new-report submenu, null, move, null, delete.
            _childCommands = new CommandsViewModel(
                OpenDatasetsCommand, addToNewReport, createNew, null, moveDatasetsCommand, null, DeleteDatasetsCommand);
        }

        private void OnOpen(object sender)
        {
            // Graph is the default report type for a plain open.
            OpenDatasets(ReportType.Graph, SelectedSets.ToArray());
        }

        private void OnDelete(object sender)
        {
            // Extremely rudimentary way to determine if item is in recycle bin already
            bool altDelete = Directory is DSRecycleDirectory;
            
            // Confirmation and deletion are left to DialogHelpers; altDelete is true only when
            // this folder is the recycle directory.
            DialogHelpers.ConfirmDatasetDelete(SelectedSets.Select(a => a.Dataset).ToArray(), altDelete);
        }

        /// <summary>
        /// Same gate as Move_CanExecute. With selected IDs 4 and 7 and a realtime dataset keyed 7,
        /// the All check fails and delete is disabled.
        /// </summary>
        private bool CanDelete(object sender)
        {
            // only enabled when there are datasets and when they aren't in the process of downloading
            // and user has MoveDelete permission
            return !Secure.IsTrialExpired && Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteDatasets) &&
                SelectedSets.Count > 0 &&
                SelectedSets.All(a => !RealtimeAlarming.RealtimeDatasets.Any(rds => ((IHaveDatabaseKey)rds.Dataset).DatabaseKey == a.Dataset.DatasetID));
        }

        private bool DeleteFolder_CanExecute(object sender)
        {
            // Reading Datasets here may load the folder from the database. An empty folder passes
            // the realtime check, so only read-only state, the trial and permission decide.
            return !_directory.IsReadOnly && !Secure.IsTrialExpired && Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteDatasets) &&
                Datasets.All(a => !RealtimeAlarming.RealtimeDatasets.Any(rds => ((IHaveDatabaseKey)rds.Dataset).DatabaseKey == a.Dataset.DatasetID));
        }

        /// <summary>
        /// Check if the contained datasets can be opened
        /// </summary>
        /// <param name="sender">Unused</param>
        protected virtual bool CanOpen(object sender)
        {
            // Unlike move and delete, opening needs no permission: only a non-empty selection and
            // an active trial.
            return SelectedSets.Count > 0 && !Secure.IsTrialExpired;
        }

        /// <summary>
        /// Creates a view model for the given child
        /// </summary>
        /// <param name="child">Child</param>
        /// <returns>View model for the child</returns>
        protected override DBDirectoryViewModel CreateViewModelChild(LORRIRIA.Database.Directory child)
        {
            // Recycle folders get their own view model type; every other child is wrapped as a
            // plain dataset folder with this instance as parent.
            if (child is LORRIRIA.Database.DSRecycleDirectory)
                return new DSRecycleDirectoryViewModel((child as LORRIRIA.Database.DSRecycleDirectory), this);

            return new DSDirectoryViewModel(child as DSDirectory, this);
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets the command to open the datasets
        /// </summary>
        public CommandViewModel OpenDatasetsCommand 
        { 
            get { return _openDatasetsCommand; }
            private set { _openDatasetsCommand = value; }
        }

        /// <summary>
        /// Gets the command to delete the datasets
        /// </summary>
        public CommandViewModel DeleteDatasetsCommand
        {
            get
            {
                // Lazy creation: the command is built on first read, and later reads return the
                // same instance.
                if (_deleteDatasetsCommand == null)
                {
                    _deleteDatasetsCommand = new CommandViewModel(
                    new RelayCommand(OnDelete, CanDelete),
                        Resources.Delete);
                    LocalizationHelpers.BindLocalizedStringToObject(_deleteDatasetsCommand, nameof(Resources.Delete), nameof(_deleteDatasetsCommand.Name));
                }

                return _deleteDatasetsCommand;
            }
        }

        /// <summary>
        /// Gets or set the selected datasets
        /// </summary>
        public ObservableCollection<DatasetPreviewViewModel> SelectedSets
        {
            get { return _SelectedSets; }
            set
            {
                // Reference comparison: assigning the same collection instance again raises no
                // change notification.
                if (value == _SelectedSets)
                    return;

                _SelectedSets = value;
                OnPropertyChanged("SelectedSets");
            }
        }

        /// <summary>
        /// Gets the old model
        /// </summary>
        public new DSDirectory Directory
        {
            // Hides the base Directory with a typed view; it returns null when _directory is not a
            // DSDirectory.
            get { return _directory as DSDirectory; }
        }

        /// <summary>
        /// Gets the view models of the datasets
        /// </summary>
        public virtual ReadOnlyObservableCollection<DatasetPreviewViewModel> Datasets
        {
            get
            {
                // First read only: load datasets if the folder allows it, build a preview for
                // each, then subscribe once to AssociationChanged. The null check prevents
                // duplicate subscriptions.
                if (_sets == null)
                {
                    if (Directory.CanLoadDatasets())
                        DatabaseManager.PopulateFolder(_directory);
                    _sets = new ObservableCollection<DatasetPreviewViewModel>(Directory.Datasets.Select(val => new DatasetPreviewViewModel(val, _childCommands)).ToList());
                    Directory.Datasets.AssociationChanged += Datasets_AssociationChanged;
                }

                // Each read returns a new read-only wrapper over the same _sets, so callers see
                // later changes but cannot edit the list.
                return new ReadOnlyObservableCollection<DatasetPreviewViewModel>(_sets);
            }
        }

        internal void ReloadDatasets()
        {
            if (Directory == null || Directory.Datasets == null)
                return;

            // Entities are reloaded in place; _sets is not rebuilt, and the two notifications
            // below prompt the view to re-read.
            DatabaseManager.RefreshObjects(Directory.Datasets);

            OnPropertyChanged("Datasets");
            OnPropertyChanged("PreviewText");
        }

        internal void RefreshDataset(VelleNix.Dataset dataset)
        {
            // Assigning to the interface gives access to DatabaseKey, which is compared with each
            // preview's DatasetID.
            IHaveDatabaseKey key = dataset;
            DatasetPreviewViewModel ds = Datasets.FirstOrDefault(a => a.Dataset.DatasetID == key.DatabaseKey);
            // A dataset that is not in this folder is ignored.
            if (ds == null)
                return;

            // Only the matching entity is refreshed, not the whole folder.
            DatabaseManager.RefreshObjects(new IEntityWithKey[]{ds.Dataset});
        }

        private void Datasets_AssociationChanged(object sender, CollectionChangeEventArgs e)
        {
            switch (e.Action)
            {
                case CollectionChangeAction.Add:
                    var newDS = new DatasetPreviewViewModel(e.Element as LORRIRIA.Database.Dataset, _childCommands);
                    // Dispatcher.Invoke makes the change to _sets on the UI thread, whichever
                    // thread raised the event.
                    Application.Current.Dispatcher.Invoke(() => _sets.Add(newDS));
                    // Expands the folder node so the newly added dataset is visible.
                    IsExpanded = true;
                    break;
                case CollectionChangeAction.Remove:
                    // First throws InvalidOperationException if no preview wraps the removed
                    // entity.
                    var model = _sets.First(a => a.Dataset == e.Element as LORRIRIA.Database.Dataset);
                    Application.Current.Dispatcher.Invoke(() => _sets.Remove(model));
                    break;
            }
            // Raised for every action, including ones neither case handles.
            OnPropertyChanged("Datasets");
        }
        #endregion

        #region helpers

        private void AddSetToReport(object objReport)
        {
            MTReport report = objReport as MTReport;
            // When no report was passed and the main window has no current report, nothing
            // happens.
            if (report == null)
                report = (Application.Current.MainWindow as MainWindow).CurrentReport;
            if (report != null)
            {
                List<UnitType> unitTypes = new List<UnitType>();

                foreach (DatasetPreviewViewModel model in SelectedSets)
                {
                    try
                    {
                        // A dataset that throws ArgumentException during fetch or add is skipped,
                        // and the loop moves on to the rest.
                        VelleNix.Dataset dataset = RepositoryHub.Dataset.Fetch(model.Dataset.DatasetID);
                        // Units are kept only if no report child already has a view unit of that
                        // type. Any() and AddRange evaluate this before AddDataset, so it reflects
                        // the report as it was before this dataset. For example, channels with
                        // types A and B on a report already showing A record only B.
                        var units = dataset.Device.Channels.Select(a => a.SensorUnit).Where(u => !report.Children.Any(a => (a.ViewBaseUnit.Type == u.Type)));
                        if (units.Any())
                            unitTypes.AddRange(units.Select(a => a.Type));

                        report.AddDataset(dataset.PrepareForDisplay());
                        Secure.WriteToAuditTrail(String.Format(AuditTrailRes.AddedDatasetToReportFormat, dataset.GetFullString(), report.Title));
                    }
                    catch (ArgumentException) { }
                }

                // For graphs, zoom to all data, then autoscale each unit type newly brought in; a
                // type brought in by two datasets appears twice and is scaled twice.
                if (report is MTGraph)
                {
                    MTGraph graph = report as MTGraph;
                    graph.ZoomAll();
                    foreach (UnitType unit in unitTypes)
                        graph.AutoscaleAxisOfType(unit);
                }
            }
        }

        private void MoveDatasets(IEnumerable<DatasetPreviewViewModel> models)
        {
            TreeViewSelectWindow window = new TreeViewSelectWindow(true, false);
            // Only an explicit true result moves anything; cancel or close returns false or null.
            bool? result = window.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // The target folder's view model performs the move through its CopyObjectsHere.
                window.SelectedDirectory.CopyObjectsHere(models);
            }
        }

        /// <summary>
        /// Move command can execute method
        /// </summary>
        /// <param name="obj">arg</param>
        /// <returns>true if it can, false otherwise</returns>
        protected virtual bool Move_CanExecute(object obj)
        {
            // only enabled when there are datasets and when they aren't in the process of downloading
            // and user has MoveDelete permission
            return !Secure.IsTrialExpired && Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteDatasets) &&
                SelectedSets.Count > 0 &&
                SelectedSets.All(a => !RealtimeAlarming.RealtimeDatasets.Any(rds => ((IHaveDatabaseKey)rds.Dataset).DatabaseKey == a.Dataset.DatasetID));
        }

        private void OpenDatasets(ReportType reportType, IEnumerable<DatasetPreviewViewModel> models)
        {
            // The fetch runs inside the loading screen. A failure to fetch any one dataset stops
            // ToList, so no report opens, and the exception is logged to the main window.
            Helpers.DisplayLoadingScreen(() =>
            {
                MainWindow window = Application.Current.MainWindow as MainWindow;
                try
                {
                    window.CreateAndDisplayReportFromDatasets(reportType, models.Select(a => RepositoryHub.Dataset.Fetch(a.Dataset.DatasetID)).ToList());
                }
                catch (Exception error)
                {
                    window.AppendLogError(new MTError(Resources.UnableToLoadDataset, error, null, error.Message));
                }
            });
        }

        public override bool CanCopyHere(DirectoryViewModel folder)
        {
            // The target must be a dataset folder whose datasets, possibly loaded by this read,
            // are all absent from the realtime list, along with the base check, trial and
            // permission.
            return (base.CanCopyHere(folder) &&  (!Secure.IsTrialExpired && Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteDatasets) &&
                (folder is DSDirectoryViewModel) &&
                (folder as DSDirectoryViewModel).Datasets.All(a => !RealtimeAlarming.RealtimeDatasets.Any(rds => ((IHaveDatabaseKey)rds.Dataset).DatabaseKey == a.Dataset.DatasetID))));
        }
        #endregion

        public override void CopyObjectsHere(IEnumerable<object> o)
        {
            // Only DatasetPreviewViewModel items are moved; every other object in the sequence is
            // ignored.
            foreach (var dev in o.OfType<DatasetPreviewViewModel>())
                DatabaseManager.MoveDataset(dev.Dataset, Directory);
        }
    }
}
