/*
 * Serves as the view model for one report folder in a directory tree. It appends folder and report
 * commands to the base menu and lazily builds a list of report preview view models from the
 * database the first time Reports is read. After that it keeps the list in step with the folder's
 * report collection through AssociationChanged events, with each change queued on the UI
 * dispatcher. Every report command acts on SelectedSets, and its can-execute handler checks the
 * selection count, trial expiry and user permissions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Linq;
using System.Security;
using System.Windows;
using VelleNix;
using PRIRONOR;
using ObdaLio.Helpers;
using LORRIRIA.Database;
using LORRIRIA.Database.Helpers;
using LORRIRIA.Forms;
using LORRIRIA.Forms.DataExport;
using LORRIRIA.Forms.Reports;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Security;
using System.Data;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Helpers;

namespace LORRIRIA.DirectoryClasses
{
    public class RPTDirectoryViewModel : DBDirectoryViewModel
    {
        /// <summary>
        /// Assigned once, in InitializeCommandsInternal, through the private setter of
        /// OpenReportsCommand.
        /// </summary>
        private CommandViewModel _openReportsCommand;
        /// <summary>
        /// Stays null until the DeleteReportsCommand getter first runs.
        /// </summary>
        private CommandViewModel _deleteReportsCommand;
        
        /// <summary>
        /// Shared command set handed to every ReportDBPreviewViewModel when it is created; it is
        /// assigned only in InitializeCommandsInternal, so previews built before that get null.
        /// </summary>
        protected CommandsViewModel _childCommands;

        private CommandViewModel _reportPropertiesCommand;

        /// <summary>
        /// Null until Reports is first read; after that it is the mutable list that Reports wraps
        /// read-only and that AssociationChanged updates.
        /// </summary>
        protected ObservableCollection<ReportDBPreviewViewModel> _sets;
        /// <summary>
        /// The current selection; each command reads it when it executes, not when it is created.
        /// </summary>
        private ObservableCollection<IReportPreview> _SelectedSets = new ObservableCollection<IReportPreview>();

        public RPTDirectoryViewModel(RPTDirectory directory, RPTDirectoryViewModel parent) : base(directory, parent) { }

        /// <summary> Fulfills the Template Method pattern and actually does the building for us. </summary>
        protected override void InitializeCommandsInternal()
        {
            // The base builds its menu items first, so the separator and delete-folder item below
            // land after them.
            base.InitializeCommandsInternal();

            _menuItems.Add(null); // Separator

            // Deleting a folder sends it to the recycle bin through MTDB; it is enabled by
            // CanDeleteFolder, which adds a permission check to the base rule.
            var deleteFolderCommand = new CommandViewModel(new RelayCommand(nullObj => { MTDB.MoveReportFolderToRecycleBin(Directory); }, nullObj => this.CanDeleteFolder), Properties.Resources.DeleteFolder);
            LocalizationHelpers.BindLocalizedStringToObject(deleteFolderCommand, LORRIRIA.Properties.Enums.ReportResources.DeleteFolder, ReportResources.ReportDirectoryOptionsResourcesHeader);
            _menuItems.Add(deleteFolderCommand);

            // ToArray takes a snapshot of the selection, so changes to SelectedSets while reports
            // open don't alter the loop.
            OpenReportsCommand = new CommandViewModel(new RelayCommand(val => { OpenReports(SelectedSets.ToArray()); }, Open_CanExecute), Properties.Resources.OpenReport);
            LocalizationHelpers.BindLocalizedStringToObject(OpenReportsCommand, LORRIRIA.Properties.Enums.ReportResources.OpenReport, ReportResources.ReportDirectoryOptionsResourcesHeader);


            var moveReportToFolderCommand = new CommandViewModel(new RelayCommand(val => { MoveReports(SelectedSets.ToArray()); }, Move_CanExecute), Properties.Resources.MoveToFolder);
            LocalizationHelpers.BindLocalizedStringToObject(moveReportToFolderCommand, LORRIRIA.Properties.Enums.ReportResources.MoveToFolder, ReportResources.ReportDirectoryOptionsResourcesHeader);

            // Reads SelectedSets[0]; Rename_CanExecute only allows execution when exactly one item
            // is selected.
            var renameReportCommand = new CommandViewModel(new RelayCommand(val => { RenameReport(SelectedSets[0]); }, Rename_CanExecute), Properties.Resources.RenameReport);
            LocalizationHelpers.BindLocalizedStringToObject(renameReportCommand, LORRIRIA.Properties.Enums.ReportResources.RenameReport, ReportResources.ReportDirectoryOptionsResourcesHeader);


            var saveReportToFileCommand = new CommandViewModel(new RelayCommand(val => { SaveReportsToFiles(SelectedSets.ToArray()); }, SaveToFile_CanExecute), Properties.Resources.SaveToFile);
            LocalizationHelpers.BindLocalizedStringToObject(saveReportToFileCommand, LORRIRIA.Properties.Enums.ReportResources.SaveToFile, ReportResources.ReportDirectoryOptionsResourcesHeader);

            // The can-execute lambda requires exactly one selected item, which is the item First()
            // returns.
            ReportPropertiesCommand = new CommandViewModel(new RelayCommand(val => { ViewProperties(SelectedSets.First()); }, val => SelectedSets.Count == 1), Properties.Resources.ViewProperties);
            LocalizationHelpers.BindLocalizedStringToObject(ReportPropertiesCommand, LORRIRIA.Properties.Enums.ReportResources.ViewProperties, ReportResources.ReportDirectoryOptionsResourcesHeader);

            // Reading DeleteReportsCommand here creates it lazily; the null entries act as
            // separators, giving open, move, rename, separator, save, separator, delete.
            _childCommands = new CommandsViewModel(OpenReportsCommand, moveReportToFolderCommand, renameReportCommand, null, saveReportToFileCommand, null, DeleteReportsCommand);
        }

        private void ViewProperties(IReportPreview report)
        {
            // The preview itself is the window's data context, and the window is shown modally.
            var window = new ReportPropertiesWindow { DataContext = report };
            window.ShowDialog();
        }

        private void OpenReports(IEnumerable<IReportPreview> toOpen)
        {
            // All reports open under one loading screen; each preview loads its report with
            // GetReport before it is passed to CheckDisplayReport.
            Helpers.DisplayLoadingScreen(() =>
            {
                foreach (var rep in toOpen)
                {
                    MainWindowRef.CheckDisplayReport(rep.GetReport());
                }
            });
        }

        private void MoveReports(IEnumerable<IReportPreview> models)
        {
            var windowSelect = new TreeViewSelectWindow(false, true);
            // ShowDialog returns a nullable bool, and only an explicit true goes on to the move;
            // false or null does nothing.
            bool? dialogResult = windowSelect.ShowDialog();
            if (dialogResult.HasValue && dialogResult.Value)
            {
                // The chosen destination's CopyObjectsHere decides how the previews are moved.
                windowSelect.SelectedDirectory.CopyObjectsHere(models);
            }
        }

        private void RenameReport(IReportPreview model)
        {
            var report = model.GetReport();

            var window = new InputDialog(Properties.Resources.EnterNewReportNameColon, Properties.Resources.EnterNewReportName, report.Title);
            if (window.ShowDialog().Value) // User hit ok
            {
                // Save in DB so it persists
                MTDB.ChangeReportTitle(report.DatabaseKey, window.Input);
                // Purges the report from memory so it will have to reload from the DB next time
                Extensions.PurgeFromCache(report);

                // Reloads every report in the folder so the new title reaches the bound previews.
                this.ReloadReports();
            }
        }

        private void SaveReportsToFiles(IEnumerable<IReportPreview> models)
        {
            foreach (var model in models)
            {
                // Saving stops at the first report the user cancels; reports saved before it stay
                // saved and later ones are skipped.
                if (!UIResponseHelpers.UISave(model.GetReport())) break; // Stop if you cancel one
            }
        }

        internal void ForceRefresh()
        {
            // Only raises the notification; the Reports getter then wraps the same _sets without
            // going to the database.
            OnPropertyChanged(nameof(Reports));
        }

        internal void ReloadReports()
        {
            // Does nothing when there is no folder or no report collection yet.
            if (Directory == null || Directory.Reports == null)
                return;
            // Refresh the objects to make sure they are up to date
            MTDB.RefreshObjects(Directory.Reports);
            // The count is raised as well, because a refresh can change how many reports the
            // folder holds.
            OnPropertyChanged(nameof(ChildFileCount));
            OnPropertyChanged(nameof(Reports));
        }

        /// <summary> Allows a report to be partially updated without a full reload. </summary>
        internal void RefreshReport(MTReport report)
        {
            // Matches on DatabaseKey, so the passed MTReport need not be the instance held by the
            // preview; a key that isn't in the list is ignored.
            var toRefresh = Reports.FirstOrDefault(x => x.DatabaseKey == report.DatabaseKey);
            if (toRefresh == null)
                return;

            // Refresh the report
            MTDB.RefreshObjects(new[] { toRefresh.Report });

            // Trigger the propertychanged
            OnPropertyChanged(nameof(Reports));
        }

        protected override DBDirectoryViewModel CreateViewModelChild(Directory child)
        {
            // Recycle folders get their own view model; any other child is passed on with an
            // as-cast to RPTDirectory, which gives null for other directory types.
            if (child is RPTRecycleDirectory)
            {
                return new RPTRecycleDirectoryViewModel((RPTRecycleDirectory)child, this);
            }

            return new RPTDirectoryViewModel(child as RPTDirectory, this);
        }

        #region COMMANDS
        public CommandViewModel OpenReportsCommand
        {
            get { return _openReportsCommand; }
            private set { _openReportsCommand = value; }
        }

        public CommandViewModel DeleteReportsCommand
        {
            get
            {
                // Built on the first read and reused after that.
                if (_deleteReportsCommand == null)
                {
                    _deleteReportsCommand = new CommandViewModel(new RelayCommand(val =>
                    {
                        // Tells ConfirmReportDelete whether the reports are already in the recycle
                        // folder; Cast assumes every selected item is a ReportDBPreviewViewModel
                        // and throws InvalidCastException otherwise.
                        var recycle = (Directory is RPTRecycleDirectory);
                        UIResponseHelpers.ConfirmReportDelete(SelectedSets.Cast<ReportDBPreviewViewModel>().Select(a => a.Report).ToArray(), recycle);
                    }, Delete_CanExecute), Properties.Resources.Delete);
                    LocalizationHelpers.BindLocalizedStringToObject(_deleteReportsCommand, LORRIRIA.Properties.Enums.ReportResources.Delete, ReportResources.ReportDirectoryOptionsResourcesHeader);
                }

                return _deleteReportsCommand; 
            }
        }

        /// <summary> Command to view file properties </summary>
        public CommandViewModel ReportPropertiesCommand
        {
            get { return _reportPropertiesCommand; }
            private set { _reportPropertiesCommand = value; }
        }
        #endregion

        #region Properties

        public ObservableCollection<IReportPreview> SelectedSets
        {
            get { return _SelectedSets; }
            set
            {
                // Assigning the same collection instance raises no notification.
                if (value == _SelectedSets)
                    return;
                _SelectedSets = value;
                OnPropertyChanged(nameof(SelectedSets));
            }
        }

        public RPTDirectory Directory
        {
            // Returns null when the base directory is not an RPTDirectory.
            get { return _directory as RPTDirectory; }
        }

        public virtual ReadOnlyObservableCollection<ReportDBPreviewViewModel> Reports
        {
            get
            {
                // Runs once; later additions and removals arrive through
                // Reports_AssociationChanged, not by reloading.
                if (_sets == null)
                {
                    // Populate the directory before pushing to the collection
                    if (ApplicationHelpers.CanLoadReports(Directory))
                    {
                        // Skipped when CanLoadReports is false; the list is still built from
                        // GetReportsFromDirectory.
                        MTDB.PopulateFolder(this._directory);
                    }
                    _sets = new ObservableCollection<ReportDBPreviewViewModel>(MTDB.GetReportsFromDirectory(Directory).Select(val => new ReportDBPreviewViewModel(val, _childCommands)).ToList());
                    // Subscribed only once, because this block only runs while _sets is null.
                    this.Directory.Reports.AssociationChanged += Reports_AssociationChanged;
                }
                // Each read returns a new read-only wrapper over the same _sets, so items added
                // later show up through any wrapper.
                return new ReadOnlyObservableCollection<ReportDBPreviewViewModel>(_sets);
            }
        }

        void Reports_AssociationChanged(object sender, CollectionChangeEventArgs e)
        {
            switch (e.Action)
            {
                case CollectionChangeAction.Add:
                    // The preview is built on the raising thread; only the change to the bound
                    // collection is queued to the dispatcher, as WPF requires. An element that
                    // isn't a Report gives a preview with a null report.
                    ReportDBPreviewViewModel newDS = new ReportDBPreviewViewModel(e.Element as Report, _childCommands);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this._sets.Add(newDS);
                        OnPropertyChanged(nameof(Reports));
                    }));
                    // Runs right away, before the queued add reaches _sets.
                    this.IsExpanded = true; // Make sure we can see what we added
                    break;
                case CollectionChangeAction.Remove:
                    // The lookup is by reference on the raising thread; the removal itself is
                    // queued, and an unmatched element is ignored.
                    var model = _sets.FirstOrDefault(a => a.Report == (e.Element as Report));
                    if (model != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var result = this._sets.Remove(model);
                            OnPropertyChanged(nameof(Reports));
                        }));
                    }
                    break;
                // Refresh events are ignored, so _sets is not rebuilt.
                case CollectionChangeAction.Refresh:
                    break;
            }
        }

        #endregion

        #region CanExecute Handlers

        protected virtual bool Delete_CanExecute(object obj)
        {
            // Deleting needs a selection, an unexpired trial and the MoveDeleteReports permission.
            return (SelectedSets.Count > 0) && !LORRIRIA.Security.Secure.IsTrialExpired && LORRIRIA.Security.Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteReports);
        }

        protected virtual bool Open_CanExecute(object obj)
        {
            // Opening needs only a selection and an unexpired trial, with no permission check.
            return (SelectedSets.Count > 0) && !LORRIRIA.Security.Secure.IsTrialExpired;

        }
        protected virtual bool Move_CanExecute(object obj)
        {
            return (SelectedSets.Count > 0) && !LORRIRIA.Security.Secure.IsTrialExpired && LORRIRIA.Security.Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteReports);
        }
        protected virtual bool Rename_CanExecute(object obj)
        {
            // Needs exactly one selection whose signer is absent or unlocked, and that report must
            // not be open in the main window, matched by DatabaseKey over a copied list; for
            // example, if key 7 is open, renaming the preview with key 7 stays disabled.
            return (SelectedSets.Count == 1 
                && (SelectedSets[0].SignedUser == null || !SelectedSets[0].SignedUser.IsLocked) 
                && !new List<MTReport>(MainWindow.OpenReports).Any(r => r.DatabaseKey == (SelectedSets[0] as IHaveDatabaseKey).DatabaseKey) 
                && !LORRIRIA.Security.Secure.IsTrialExpired && LORRIRIA.Security.Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteReports));
        }
        protected virtual bool SaveToFile_CanExecute(object obj)
        {
            // Saving is gated by SavePrintDatasets, not MoveDeleteReports.
            return (SelectedSets.Count > 0) && !LORRIRIA.Security.Secure.IsTrialExpired && LORRIRIA.Security.Secure.CurrentUserHasPermission(UserPermissions.SavePrintDatasets);
        }
        #endregion

        #region Overrides
        public override bool CanDeleteFolder
        {
            get
            {
                // Adds the MoveDeleteReports permission to whatever the base requires.
                return base.CanDeleteFolder && Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteReports);
            }
        }

        public override void CopyObjectsHere(IEnumerable<object> o)
        {
            // Database previews are moved into this folder, file previews are stored through
            // HelperFunctions.Report.Put, and any other objects are ignored.
            foreach (ReportDBPreviewViewModel dsvm in o.OfType<ReportDBPreviewViewModel>())
            {
                MTDB.MoveReport(dsvm.Report, Directory);
            }
            foreach (ReportFilePreviewViewModel dsvm in o.OfType<ReportFilePreviewViewModel>())
            {
                HelperFunctions.Report.Put(dsvm.GetReport());
            }
        }

        public override bool CanCopyHere(DirectoryViewModel folder)
        {
            // The target must also be a report folder view model, beyond the base, trial and
            // permission checks.
            return (base.CanCopyHere(folder)
                && !Secure.IsTrialExpired && Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteReports) && folder is RPTDirectoryViewModel);
        }
        #endregion
    }

    /// <summary>
    /// A report folder view model that always reports itself as a root.
    /// </summary>
    public class RPTHiddenRootDirectoryViewModel : RPTDirectoryViewModel
    {
        public RPTHiddenRootDirectoryViewModel(RPTDirectory directory, RPTDirectoryViewModel parent) : base(directory, parent) { }

        /// <summary>
        /// A fixed pack URI to an application resource icon; a new Uri is built on each read.
        /// </summary>
        protected override Uri IconURI { get { return new Uri("pack://application:,,,/Images/Icons 2013/cabinet_add.png", UriKind.Absolute); } }
        public override bool IsRoot
        {
            get
            {
                return true;
            }
        }
    }
}
