/*
 * Presents one dataset folder of the tree and gives it a folder context menu and a command set
 * shared by the dataset previews inside it. InitializeCommandsInternal builds both, and every
 * dataset command acts on SelectedSets, the previews currently chosen by the user. Datasets loads
 * the folder's previews on first read, then keeps them in step with the database through the
 * directory's AssociationChanged event. Move, delete and copy commands are allowed only while the
 * trial is active, the user holds MoveDeleteDatasets permission and none of the datasets involved
 * is in RealtimeAlarming.RealtimeDatasets. Opening or adding to a report fetches full datasets
 * from RepositoryHub by ID.
 */
using VelleNix;
using VelleNix.Units;
using ObdaLio.Helpers;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Graph;
using LORRIRIA.Database;
using LORRIRIA.Security;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace LORRIRIA.DirectoryClasses
{
    /// <summary>    
    /// A viewmodel for a Dataset Directory
    /// </summary>
    public class DSDirectoryViewModel : DBDirectoryViewModel
    {
        /// <summary>
        /// Created on first read of DeleteDatasetsCommand rather than here.
        /// </summary>
        private CommandViewModel _deleteDatasetsCommand;
        private CommandViewModel _openDatasetsCommand;

        /// <summary>
        /// Null until InitializeCommandsInternal runs. Datasets hands whatever value it holds to
        /// each preview it builds, so previews share this one command set.
        /// </summary>
        protected CommandsViewModel _childCommands;

        /// <summary>
        /// Null until Datasets is first read. After that it is the backing list that association
        /// changes add to and remove from.
        /// </summary>
        private ObservableCollection<DatasetPreviewViewModel> _sets;
        /// <summary>
        /// Starts empty, so CanOpen, CanDelete and Move_CanExecute all return false until something
        /// is selected.
        /// </summary>
        private ObservableCollection<DatasetPreviewViewModel> _SelectedSets = new ObservableCollection<DatasetPreviewViewModel>();

        public DSDirectoryViewModel(DSDirectory directory, DSDirectoryViewModel parent)
            : base(directory, parent)
        {
        }

        protected override void InitializeCommandsInternal()
        {
            // The base call runs first, so the base menu items come before the null entry and the
            // folder delete item appended below.
            base.InitializeCommandsInternal();

            //DeleteFolderAndContentsCommand
            _menuItems.Add(null);

            CommandViewModel deleteFolderAndContentsCommand =
                new CommandViewModel(new RelayCommand(
                    nullObj =>
                    {
                        // Hands the whole folder to DatabaseManager to move into the recycle area.
                        // No selection is involved.
                        DatabaseManager.MoveDSFolderToRecycle(Directory);
                    },
                    DeleteFolder_CanExecute), Resources.DeleteFolder);
            LocalizationHelpers.BindLocalizedStringToObject(deleteFolderAndContentsCommand, "DeleteFolderAndContentsCommand", StringResolver.GetString(1311473325));
            _menuItems.Add(deleteFolderAndContentsCommand);

            //Open
            OpenDatasetsCommand =
                new CommandViewModel(new RelayCommand(OnOpen, CanOpen), Resources.Open);
            // OpenDatasetsCommand is not added to _menuItems. It is only reachable through
            // _childCommands.
            LocalizationHelpers.BindLocalizedStringToObject(OpenDatasetsCommand, "OpenCommand", StringResolver.GetString(1311473325));

            //MoveToFolder
            CommandViewModel moveFilesCommand = new CommandViewModel(new RelayCommand(val => MoveDatasets(SelectedSets.ToArray()), Move_CanExecute), Resources.MoveToFolder);
            LocalizationHelpers.BindLocalizedStringToObject(moveFilesCommand, "MoveFilesCommand", StringResolver.GetString(1311473325));

            // The command parameter goes straight to AddSetToReport. If it is not an MTReport, the
            // main window's current report is used instead.
            OpenReportsCommandViewModel openReportsCommand = new OpenReportsCommandViewModel(val => AddSetToReport(val));
            LocalizationHelpers.BindLocalizedStringToObject(openReportsCommand, "OpenReportsCommand", StringResolver.GetString(1311473325));

            //open as views
            CommandViewModel OpenGraph = new CommandViewModel(new RelayCommand(val => OpenDatasets(ReportType.Graph, SelectedSets.ToArray()), CanOpen), Resources.Graph);
            LocalizationHelpers.BindLocalizedStringToObject(OpenGraph, "OpenGraphCommand", StringResolver.GetString(1311473325));

            CommandViewModel OpenData = new CommandViewModel(new RelayCommand(val => OpenDatasets(ReportType.Grid, SelectedSets.ToArray()), CanOpen), Resources.DataTable);
            LocalizationHelpers.BindLocalizedStringToObject(OpenData, "DataGridViewCommand", StringResolver.GetString(1311473325));

            CommandViewModel OpenStats = new CommandViewModel(new RelayCommand(val => OpenDatasets(ReportType.Statistics, SelectedSets.ToArray()), CanOpen), Resources.StatisticsView);
            LocalizationHelpers.BindLocalizedStringToObject(OpenStats, "OpenStatsCommand", StringResolver.GetString(1311473325));

            // Its execute action does nothing. It only groups the Graph, DataTable and Statistics
            // entries, and CanOpen enables or disables all three together.
            CommandViewModel OpenViews = new CommandViewModel(new RelayCommand(a => { }, CanOpen), Resources.AddToNewReport, new[] { OpenGraph, OpenData, OpenStats });
            LocalizationHelpers.BindLocalizedStringToObject(OpenViews, "OpenViewCommand", StringResolver.GetString(1311473325));

            // Reading DeleteDatasetsCommand here creates the lazy delete command. The null entries
            // split the list into open, move and delete groups.
            _childCommands =
                new CommandsViewModel(
                    OpenDatasetsCommand,
                    openReportsCommand,
                    OpenViews,
                    null,
                    moveFilesCommand,
                    null,
                    DeleteDatasetsCommand);
        }


        private void OnOpen(object sender)
        {
            // The default open action shows the selection as a graph.
            OpenDatasets(ReportType.Graph, SelectedSets.ToArray());
        }

        private void OnDelete(object sender)
        {
            // In a recycle folder the datasets count as already deleted, and this flag is passed
            // to the confirmation dialog.
            bool isDeleted = Directory is DSRecycleDirectory;
            DialogHelpers.ConfirmDatasetDelete(SelectedSets.Select(a => a.Dataset).ToArray(), isDeleted);
        }

        private bool CanDelete(object sender)
        {
            // Each selected preview's DatasetID is compared against the DatabaseKey of every
            // realtime dataset. For example, if dataset 7 is selected and a realtime dataset has
            // key 7, delete is disabled.
            return !Secure.IsTrialExpired &&
                   Secure.CurrentUserHasPermission(
                       UserPermissions.MoveDeleteDatasets) &&
                   SelectedSets.Count > 0 &&
                   SelectedSets.All(a => !RealtimeAlarming.RealtimeDatasets.Any(ds => ((IHaveDatabaseKey)ds.Dataset).DatabaseKey == a.Dataset.DatasetID));
        }

        private bool DeleteFolder_CanExecute(object sender)
        {
            // Checks every dataset in the folder, not just the selection, and reading Datasets may
            // load the folder first. An empty folder passes the All test.
            return !_directory.IsReadOnly &&
                   !Secure.IsTrialExpired &&
                   Secure.CurrentUserHasPermission(
                       UserPermissions.MoveDeleteDatasets) &&
                   Datasets.All(a => !RealtimeAlarming.RealtimeDatasets.Any(ds => ((IHaveDatabaseKey)ds.Dataset).DatabaseKey == a.Dataset.DatasetID));
        }

        /// <summary>
        /// Virtual, so derived viewmodels can change when open is allowed.
        /// </summary>
        protected virtual bool CanOpen(object sender)
        {
            return !Secure.IsTrialExpired &&
                   SelectedSets.Count > 0;
        }

        protected override DBDirectoryViewModel CreateViewModelChild(Database.Directory child)
        {
            // Recycle children get their own viewmodel. Every other child is wrapped as a normal
            // dataset folder with this instance as its parent.
            if (child is DSRecycleDirectory)
                return new DSRecycleDirectoryViewModel(child as DSRecycleDirectory, this);
            return new DSDirectoryViewModel(child as DSDirectory, this);
        }

        #region Properties
        public CommandViewModel OpenDatasetsCommand
        {
            get { return _openDatasetsCommand; }
            private set { _openDatasetsCommand = value; }
        }

        public CommandViewModel DeleteDatasetsCommand
        {
            get
            {
                // Built on first access and reused afterwards.
                if (_deleteDatasetsCommand == null)
                {
                    _deleteDatasetsCommand =
                        new CommandViewModel(new RelayCommand(OnDelete, CanDelete), Resources.Delete);
                    LocalizationHelpers.BindLocalizedStringToObject(_deleteDatasetsCommand, "DeleteCommand", StringResolver.GetString(1311473325));
                }
                return _deleteDatasetsCommand;
            }
        }

        public ObservableCollection<DatasetPreviewViewModel> SelectedSets
        {
            get { return _SelectedSets; }
            set
            {
                // Assigning the same collection instance again raises no change notification.
                if (value == _SelectedSets)
                    return;
                _SelectedSets = value;
                OnPropertyChanged(nameof(SelectedSets));
            }
        }

        public LORRIRIA.Database.DSDirectory Directory
        {
            // Null when the underlying directory is not a DSDirectory.
            get { return _directory as LORRIRIA.Database.DSDirectory; }
        }

        public virtual ReadOnlyObservableCollection<DatasetPreviewViewModel> Datasets
        {
            get
            {
                // Runs only on the first read, so the folder is populated and AssociationChanged
                // is subscribed at most once. Every read returns a new read-only wrapper over the
                // same _sets.
                if (_sets == null)
                {
                    if (DatabaseExtensions.CanLoadDatasets(Directory))   //if we can load the directory of datasets, then
                        DatabaseManager.PopulateFolder(_directory);              //populate the directory
                    _sets = new ObservableCollection<DatasetPreviewViewModel>(Directory.Datasets.Select(val => new DatasetPreviewViewModel(val, _childCommands)).ToList());
                    Directory.Datasets.AssociationChanged += Datasets_AssociationChanged;
                }
                return new ReadOnlyObservableCollection<DatasetPreviewViewModel>(_sets);
            }
        }

        internal void ReloadDatasets()
        {
            // Does nothing when there is no directory or dataset collection to refresh.
            if (Directory == null || Directory.Datasets == null)
                return;

            // Reloads the entities from the database, then notifies bindings so they read Datasets
            // again.
            DatabaseManager.RefreshObjects(Directory.Datasets);
            OnPropertyChanged(nameof(Datasets));
            OnPropertyChanged(nameof(Directory.Datasets));
        }

        internal void RefreshDataset(VelleNix.Dataset dataset)
        {
            // Finds the preview by comparing its DatasetID with the dataset's DatabaseKey. If the
            // dataset is not in this folder, nothing is refreshed.
            DatasetPreviewViewModel model = Datasets.FirstOrDefault(a => a.Dataset.DatasetID == ((IHaveDatabaseKey)dataset).DatabaseKey);
            if (model == null)
                return;

            DatabaseManager.RefreshObjects(new[] { model.Dataset });
        }

        private void Datasets_AssociationChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
        {
            // Only Add and Remove change _sets. Refresh leaves the list as it is, but the
            // notification below still fires.
            switch (e.Action)
            {
                case System.ComponentModel.CollectionChangeAction.Add:
                    DatasetPreviewViewModel newDS = new DatasetPreviewViewModel(e.Element as Database.Dataset, _childCommands);
                    // Adding a dataset also expands the folder so the new item is visible.
                    Application.Current.Dispatcher.Invoke(() => _sets.Add(newDS)); //must use this to stay on UI thread
                    IsExpanded = true;
                    break;
                case System.ComponentModel.CollectionChangeAction.Remove:
                    // First expects a preview to exist for the removed dataset entity, matched by
                    // reference rather than by ID.
                    DatasetPreviewViewModel model = _sets.First(a => a.Dataset == (e.Element as Database.Dataset));
                    Application.Current.Dispatcher.Invoke(() => _sets.Remove(model)); //must use this to stay on UI thread
                    break;
                case System.ComponentModel.CollectionChangeAction.Refresh:
                    break;
            }

            OnPropertyChanged(nameof(Datasets));
        }
        #endregion Properties

        #region Methods

        private void AddSetToReport(object objReport)
        {
            MTReport report = objReport as MTReport;

            // A null or non-report parameter falls back to the main window's open report. If none
            // is open, nothing happens.
            if (report == null) //if we haven't specified it, grab the currently opened report if there is one
                report = (Application.Current.MainWindow as MainWindow).CurrentReport;

            if (report != null)
            {
                // Collects the unit types that no view already in the report uses, so only axes
                // for new units are autoscaled afterwards.
                List<UnitType> unitsToAutoscale = new List<UnitType>();

                foreach (DatasetPreviewViewModel model in SelectedSets)
                {
                    try
                    {
                        // If fetching or adding throws ArgumentException, only that dataset is
                        // skipped and the loop goes on.
                        VelleNix.Dataset dataset = RepositoryHub.Dataset.Fetch(model.Dataset.DatasetID);
                        // For example, if the report's views use temperature and the dataset's
                        // channels use temperature and humidity, only humidity is collected.
                        IEnumerable<Unit> check = dataset.Device.Channels.Select(a => a.SensorUnit).Where(u => !report.Children.Any(a => a.ViewBaseUnit.Type == u.Type));    //go through each new unit in the dataset
                        if (check.Any())
                            unitsToAutoscale.AddRange(check.Select(a => a.Type));

                        report.AddDataset(AppExtensions.PrepareForDisplay(dataset));
                    }
                    catch (ArgumentException)
                    { }
                }

                // Zooming and autoscaling apply only when the report is a graph. Other report
                // types just receive the datasets.
                MTGraph graph = report as MTGraph;

                if (graph != null)
                {
                    graph.ZoomAll();
                    foreach (UnitType type in unitsToAutoscale)
                        graph.AutoscaleAxisOfType(type); //autoscale the axis
                }
            }
        }

        private void MoveDatasets(IEnumerable<DatasetPreviewViewModel> models)
        {
            TreeViewSelectWindow dialog = new TreeViewSelectWindow(true, false);
            // ShowDialog returns a nullable result, and only an explicit true moves the datasets.
            bool? result = dialog.ShowDialog();

            if (result.HasValue)
            {
                if (result.Value)
                {
                    // The target folder's CopyObjectsHere does the work, which for dataset folders
                    // moves each dataset there.
                    dialog.SelectedDirectory.CopyObjectsHere(models);
                }
            }
        }

        protected virtual bool Move_CanExecute(object obj)
        {
            return !Secure.IsTrialExpired &&
                   Secure.CurrentUserHasPermission(
                       UserPermissions.MoveDeleteDatasets) &&
                   SelectedSets.Count > 0 &&
                   SelectedSets.All(a => !RealtimeAlarming.RealtimeDatasets.Any(ds => ((IHaveDatabaseKey)ds.Dataset).DatabaseKey == a.Dataset.DatasetID));
        }

        /// <summary>
        /// Open the selected datasets of the specified format
        /// </summary>
        /// <param name="reportType">Report presentation type to use to open the datasets will open in new report</param>
        /// <param name="models">Datasets to open</param>
        private void OpenDatasets(ReportType reportType, IEnumerable<DatasetPreviewViewModel> models)
        {
            // Fetching and report creation run inside the action given to the loading screen. Any
            // exception is written to the main window's error log instead of propagating.
            Action load = () =>
            {
                MainWindow mw = Application.Current.MainWindow as MainWindow;
                try
                {
                    mw.CreateAndDisplayReportFromDatasets(reportType, models.Select(a => RepositoryHub.Dataset.Fetch(a.Dataset.DatasetID)).ToList());
                }
                catch (Exception ex)
                {
                    mw.AppendLogError(new MTError(Resources.UnableToLoadDataset, ex, null, ex.Message));
                }
            };
            Helpers.DisplayLoadingScreen(load);
        }

        /// <summary>
        /// Determines whether items can be copied to the specified folder.
        /// </summary>
        public override bool CanCopyHere(DirectoryViewModel folder)
        {
            // Beyond the base rules, the target must be a dataset folder, and none of its datasets
            // may be in realtime use.
            return base.CanCopyHere(folder) &&
                   !Secure.IsTrialExpired &&
                   Secure.CurrentUserHasPermission(
                       UserPermissions.MoveDeleteDatasets) &&
                   folder is DSDirectoryViewModel &&   //is the folder we are pasting into a Dataset folder
                   (folder as DSDirectoryViewModel).Datasets.All(a => !RealtimeAlarming.RealtimeDatasets.Any(ds => ((IHaveDatabaseKey)ds.Dataset).DatabaseKey == a.Dataset.DatasetID));
        }

        /// <summary>
        /// Copies the specified items into this folder.
        /// </summary>
        public override void CopyObjectsHere(IEnumerable<object> o)
        {
            // Objects that are not dataset previews are ignored. Each dataset is moved, not
            // duplicated, into this folder's directory.
            foreach (DatasetPreviewViewModel val in o.OfType<DatasetPreviewViewModel>())
                DatabaseManager.MoveDataset(val.Dataset, Directory);

        }
        #endregion Methods
    }
}
