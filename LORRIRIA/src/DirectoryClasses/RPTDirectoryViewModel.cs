/*
 * Shows a database report folder in the directory tree. It builds the folder's menu commands and
 * the commands shared by the reports inside it, loads report previews lazily, and keeps them in
 * step with the folder entity's Reports association. InitializeCommandsInternal pairs each command
 * with a handler and a CanExecute check. The checks read SelectedSets, the trial state and the
 * current user's permissions. Every preview receives _childCommands at the moment it is created.
 * Association changes are applied to _sets on the UI dispatcher. Subclasses can override the
 * checks and the Reports property.
 */
using ObdaLio.Helpers;
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using LORRIRIA.Security;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Printing;
using System.Windows;
using System.Linq;
using DeviceComm;
using VelleNix;

namespace LORRIRIA.DirectoryClasses
{
    public class RPTDirectoryViewModel : DBDirectoryViewModel
    {
        private CommandViewModel _openReportsCommand;
        private CommandViewModel _deleteReportsCommand;
        protected CommandsViewModel _childCommands;
        private CommandViewModel _reportPropertiesCommand;
        /// <summary>
        /// Starts as an empty collection, so the CanExecute checks can read Count before any
        /// selection is made.
        /// </summary>
        private ObservableCollection<IReportPreview> _SelectedSets = new ObservableCollection<IReportPreview>();
        /// <summary>
        /// Stays null until Reports is first read, which loads the folder's reports.
        /// </summary>
        protected ObservableCollection<ReportDBPreviewViewModel> _sets;

        public RPTDirectoryViewModel(RPTDirectory directory, RPTDirectoryViewModel parent) : base(directory, parent) { }

        protected override void InitializeCommandsInternal()
        {
            base.InitializeCommandsInternal();
            _menuItems.Add(null);
            // Moves this folder to the recycle bin. The command is enabled by CanDeleteFolder,
            // which adds the MoveDeleteReports permission to the base rule.
            CommandViewModel deleteFolderCommand = new CommandViewModel(new RelayCommand(nullObj => DatabaseManager.MoveReportFolderToRecycleBin(Directory), nullObj => CanDeleteFolder), Properties.Resources.DeleteFolder);
            // Each command is created with its current resource text and then bound by resource
            // key and property name. Using nameof keeps both names compile-checked.
            LocalizationHelpers.BindLocalizedStringToObject(deleteFolderCommand, nameof(Properties.Resources.DeleteFolder), nameof(deleteFolderCommand.Name));
            _menuItems.Add(deleteFolderCommand);
            // The handlers copy SelectedSets with ToArray, so a change to the selection during the
            // action does not alter the list being processed.
            OpenReportsCommand = new CommandViewModel(new RelayCommand(val => OpenReports(SelectedSets.ToArray()), Open_CanExecute), Properties.Resources.OpenReport);
            LocalizationHelpers.BindLocalizedStringToObject(OpenReportsCommand, nameof(Properties.Resources.OpenReport), nameof(OpenReportsCommand.Name));
            CommandViewModel moveReports = new CommandViewModel(new RelayCommand(val => MoveReports(SelectedSets.ToArray()), Move_CanExecute), Properties.Resources.MoveToFolder);
            LocalizationHelpers.BindLocalizedStringToObject(moveReports, nameof(Properties.Resources.MoveToFolder), nameof(moveReports.Name));
            // Indexing [0] relies on Rename_CanExecute, which enables renaming only when exactly
            // one report is selected.
            CommandViewModel renameReport = new CommandViewModel(new RelayCommand(val => RenameReport(SelectedSets[0]), Rename_CanExecute), Properties.Resources.RenameReport);
            LocalizationHelpers.BindLocalizedStringToObject(renameReport, nameof(Properties.Resources.RenameReport), nameof(renameReport.Name));
            CommandViewModel saveReport = new CommandViewModel(new RelayCommand(val => SaveReportsToFiles(SelectedSets.ToArray()), SaveToFile_CanExecute), Properties.Resources.SaveToFile);
            LocalizationHelpers.BindLocalizedStringToObject(saveReport, nameof(Properties.Resources.SaveToFile), nameof(saveReport.Name));
            // Like rename, properties are enabled only for a single selected report, so First
            // always finds an item.
            ReportPropertiesCommand = new CommandViewModel(new RelayCommand(val => ViewProperties(SelectedSets.First()), val => SelectedSets.Count == 1), Properties.Resources.ViewProperties);
            LocalizationHelpers.BindLocalizedStringToObject(ReportPropertiesCommand, nameof(Properties.Resources.ViewProperties), nameof(ReportPropertiesCommand.Name));
            // Reading DeleteReportsCommand here creates it lazily. The null entries sit between
            // the groups open/move/rename, save, delete and properties.
            _childCommands = new CommandsViewModel(OpenReportsCommand, moveReports, renameReport, null, saveReport, null, DeleteReportsCommand, null, ReportPropertiesCommand);
        }

        void ViewProperties(IReportPreview report)
        {
            // The dialog is modal, and its data context is the full report loaded through
            // GetReport rather than the preview.
            ReportPropertiesWindow window = new ReportPropertiesWindow();
            window.DataContext = report.GetReport();
            window.ShowDialog();
        }

        void OpenReports(IEnumerable<IReportPreview> toOpen)
        {
            // All selected reports are loaded and passed to the main window inside a single
            // loading-screen call, one report after another.
            Helpers.DisplayLoadingScreen(() =>
            {
                foreach (IReportPreview key in toOpen)
                {
                    MainWindowRef.CheckDisplayReport(key.GetReport());
                }
            });
        }

        void MoveReports(IEnumerable<IReportPreview> models)
        {
            TreeViewSelectWindow dialog = new TreeViewSelectWindow(false, true);
            // ShowDialog returns a nullable bool. Only an explicit true moves the reports; false
            // or null leaves them where they are.
            bool? result = dialog.ShowDialog();
            if (result.HasValue)
            {
                if (result.Value)
                {
                    // The target folder decides what to do with the previews. An
                    // RPTDirectoryViewModel target moves database previews and stores file
                    // previews in the repository.
                    dialog.SelectedDirectory.CopyObjectsHere(models);
                }
            }
        }

        void RenameReport(IReportPreview model)
        {
            MTReport report = model.GetReport();
            InputDialog dialog = new InputDialog(Properties.Resources.EnterNewReportNameColon, Properties.Resources.EnterNewReportName, report.Title);
            if (((bool)dialog.ShowDialog()))
            {
                // After a confirmed rename, the title is changed in the database, the cached
                // report is dropped and the folder reloads, so the preview shows the new title.
                DatabaseManager.ChangeReportTitle(report.DatabaseKey, dialog.Input);
                ExtensionMethods.PurgeFromCache(report);
                ReloadReports();
            }
        }

        void SaveReportsToFiles(IEnumerable<IReportPreview> models)
        {
            foreach (IReportPreview model in models)
            {
                // Saving stops at the first report whose save returns false. For example, with
                // three reports selected, a false result on the second means the third is never
                // offered.
                if (!DialogHelpers.UISave(model.GetReport())) return;
            }
        }

        internal void ForceRefresh()
        {
            // Only raises the Reports change notification; no data is reloaded from the database.
            OnPropertyChanged("Reports");
        }

        internal void ReloadReports()
        {
            // Does nothing when the folder entity or its Reports association is missing. Otherwise
            // it refreshes the entities and then notifies both RawReports and Reports.
            if (Directory == null || Directory.Reports == null)
            {
                return;
            }
            DatabaseManager.RefreshObjects(Directory.Reports);
            OnPropertyChanged("RawReports");
            OnPropertyChanged("Reports");
        }

        /// <summary>
        /// Refreshes the database object of the preview that shows the given report
        /// </summary>
        internal void RefreshReport(MTReport report)
        {
            // The preview is matched by DatabaseKey. Reading Reports here loads the folder first
            // if it has not been loaded yet.
            var model = Reports.FirstOrDefault(a => a.DatabaseKey == report.DatabaseKey);
            if (model == null)
            {
                return;
            }
            // Only the matching preview's entity is refreshed, not the whole folder.
            DatabaseManager.RefreshObjects(new IEntityWithKey[] { model.Report });
            OnPropertyChanged("Reports");
        }

        protected override DBDirectoryViewModel CreateViewModelChild(Directory child)
        {
            // Recycle bin and collection folders get their own view models. Any other child is cast
            // with as, giving null if it is not an RPTDirectory.
            if (child is RPTRecycleDirectory)
            {
                return new RPTRecycleDirectoryViewModel(child as RPTRecycleDirectory, this);
            }
            if (child is RPTCollectionDirectory)
            {
                return new RPTCollectionDirectoryViewModel(child as RPTCollectionDirectory, this);
            }
            return new RPTDirectoryViewModel(child as RPTDirectory, this);
        }

        /// <summary>
        /// The command to open the currently selected reports
        /// </summary>
        public CommandViewModel OpenReportsCommand
        {
            get
            {
                return _openReportsCommand;
            }
            private set
            {
                _openReportsCommand = value;
            }
        }
        /// <summary>
        /// The command to delete the currently selected reports
        /// </summary>
        public CommandViewModel DeleteReportsCommand
        {
            get
            {
                // Built on first read, so the same instance is shared by _childCommands and by any
                // later callers.
                if (_deleteReportsCommand == null)
                {
                    _deleteReportsCommand = new CommandViewModel(new RelayCommand(val =>
                    {
                        // Deletion is permanent only inside the recycle bin; elsewhere the reports
                        // are moved there.
                        bool permanent = (Directory is RPTRecycleDirectory);
                        // Cast throws InvalidCastException if the selection holds any
                        // IReportPreview that is not a ReportDBPreviewViewModel.
                        DialogHelpers.ConfirmReportDelete(SelectedSets.Cast<ReportDBPreviewViewModel>().Select(a => a.Report).ToArray(), permanent);
                    }, Delete_CanExecute), Properties.Resources.Delete);
                    LocalizationHelpers.BindLocalizedStringToObject(_deleteReportsCommand, nameof(Properties.Resources.Delete), nameof(_deleteReportsCommand.Name));
                }
                return _deleteReportsCommand;
            }
        }

        /// <summary>
        /// The command to launch the report proprties window
        /// </summary>
        public CommandViewModel ReportPropertiesCommand
        {
            get
            {
                return _reportPropertiesCommand;
            }
            private set
            {
                _reportPropertiesCommand = value;
            }
        }

        public ObservableCollection<IReportPreview> SelectedSets
        {
            get
            {
                return _SelectedSets;
            }
            set
            {
                // Setting the same instance again does nothing. A new collection raises
                // SelectedSets so that bindings pick it up.
                if (value == _SelectedSets) return;
                _SelectedSets = value;
                OnPropertyChanged("SelectedSets");
            }
        }

        public RPTDirectory Directory
        {
            get
            {
                // Yields null when the base directory is not an RPTDirectory.
                return _directory as RPTDirectory;
            }
        }
        #region Load Children

        public virtual ReadOnlyObservableCollection<ReportDBPreviewViewModel> Reports
        {
            get
            {
                if (_sets == null)
                {
                    // The first read fills the folder from the database when CanLoadReports allows
                    // it, then wraps each report in a preview that shares _childCommands.
                    if (DatabaseExtensions.CanLoadReports(Directory))
                    {
                        DatabaseManager.PopulateFolder(_directory);
                    }
                    _sets = new ObservableCollection<ReportDBPreviewViewModel>(DatabaseManager.GetReportsFromDirectory(Directory).Select(val => new ReportDBPreviewViewModel(val, _childCommands)).ToList());
                    // This subscription runs only on the first read, while _sets is null, so it is
                    // made once per instance.
                    Directory.Reports.AssociationChanged += Reports_AssociationChanged;
                }

                // Each read returns a new read-only wrapper over the same _sets.
                return new ReadOnlyObservableCollection<ReportDBPreviewViewModel>(_sets);
            }
        }

        /// <summary>
        /// Handles when a report gets moved from one RPTDirectoryViewModel into another
        /// </summary>
        void Reports_AssociationChanged(object sender, CollectionChangeEventArgs e)
        {
            switch (e.Action)
            {
                case CollectionChangeAction.Add:
                    {
                        // The preview is built at once, but the insert is queued on the UI
                        // dispatcher so the bound collection changes on that thread. IsExpanded is
                        // set before the queued insert runs.
                        ReportDBPreviewViewModel newDS = new ReportDBPreviewViewModel(e.Element as Report, _childCommands);
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            _sets.Add(newDS);
                            OnPropertyChanged("Reports");
                        }));
                        this.IsExpanded = true;
                    }
                    break;
                case CollectionChangeAction.Remove:
                    {
                        // The preview is found by reference to its entity. If no preview matches,
                        // nothing is queued.
                        ReportDBPreviewViewModel model = _sets.FirstOrDefault(a => a.Report == e.Element as Report);
                        if (model != null)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                _sets.Remove(model);
                                OnPropertyChanged("Reports");
                            }));
                        }
                    }
                    break;
                // Refresh notifications are ignored; the list is updated only by adds and removes.
                case CollectionChangeAction.Refresh:
                    break;
                default:
                    return;
            }
        }
        #endregion

        #region Validity Checks
        protected virtual bool Delete_CanExecute(object obj)
        {
            // Every check below returns false once the trial has expired. Delete and move also
            // need a non-empty selection and the MoveDeleteReports permission.
            if (SelectedSets.Count > 0 && !Secure.IsTrialExpired)
            {
                return Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteReports);
            }
            return false;
        }

        protected virtual bool Open_CanExecute(object obj)
        {
            if (SelectedSets.Count > 0 && !Secure.IsTrialExpired)
            {
                // Opening needs only a non-empty selection and an active trial; no permission is
                // checked.
                return true;
            }
            return false;
        }

        protected virtual bool Move_CanExecute(object obj)
        {
            if (SelectedSets.Count > 0 && !Secure.IsTrialExpired)
            {
                return Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteReports);
            }
            return false;
        }

        protected virtual bool Rename_CanExecute(object obj)
        {
            // Rename requires exactly one report that has no locked signing user and is not
            // currently open in the main window. Open reports are compared by DatabaseKey against
            // a copy of the open list. The trial must also be active and the user needs
            // MoveDeleteReports.
            if (SelectedSets.Count == 1 && (SelectedSets[0].SignedUser == null || !SelectedSets[0].SignedUser.IsLocked) && !new List<MTReport>(MainWindow.OpenReports).Any(r => r.DatabaseKey == (SelectedSets[0] as IHaveDatabaseKey).DatabaseKey) && !Secure.IsTrialExpired)
            {
                return Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteReports);
            }
            return false;
        }

        protected virtual bool SaveToFile_CanExecute(object obj)
        {
            if (SelectedSets.Count > 0 && !Secure.IsTrialExpired)
            {
                // Saving to file is governed by SavePrintDatasets rather than MoveDeleteReports.
                return Secure.CurrentUserHasPermission(UserPermissions.SavePrintDatasets);
            }
            return false;
        }
        #endregion

        public override bool CanDeleteFolder => base.CanDeleteFolder && Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteReports);

        public override void CopyObjectsHere(IEnumerable<object> o)
        {
            // Database previews are moved into this folder, and file previews are stored through
            // RepositoryHub.Report. Objects of any other type are ignored.
            foreach (ReportDBPreviewViewModel ds in o.OfType<ReportDBPreviewViewModel>())
            {
                DatabaseManager.MoveReport(ds.Report, Directory);
            }
            foreach (ReportFilePreviewViewModel rpm in o.OfType<ReportFilePreviewViewModel>())
            {
                RepositoryHub.Report.Put(rpm.GetReport());
            }
        }

        /// <summary>
        /// A folder can be dropped here only if the base rule allows it, the trial is active, the
        /// user has MoveDeleteReports and the folder is itself an RPTDirectoryViewModel.
        /// </summary>
        public override bool CanCopyHere(DirectoryViewModel folder) => base.CanCopyHere(folder) && !Secure.IsTrialExpired && Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteReports) && folder is RPTDirectoryViewModel;
    }
}
