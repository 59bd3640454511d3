/*
 * Presents a report folder in the database directory tree: it lists the folder's reports as
 * preview view models and offers commands that act on the current SelectedSets.
 * InitializeCommandsInternal creates the report commands and bundles them into _childCommands.
 * Reports and the association handler pass that bundle to every preview they create. The preview
 * list is loaded lazily on the first read of Reports. It then tracks the folder's Reports
 * association, applying adds and removes through the UI dispatcher. Each command's availability
 * depends on the selection size, trial state and the current user's permissions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using VelleNix;
using LORRIRIA.Database;
using LORRIRIA.Forms;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Security;
using ObdaLio.Helpers;

namespace LORRIRIA.DirectoryClasses
{
    public class RPTDirectoryViewModel : DBDirectoryViewModel
    {
        #region Fields

        /// <summary>
        /// Starts as an empty collection, so the CanExecute predicates can read Count without a
        /// null check. The setter can replace the whole instance.
        /// </summary>
        ObservableCollection<IReportPreview> _SelectedSets = new ObservableCollection<IReportPreview>();
        /// <summary>
        /// Null until Reports is first read.
        /// </summary>
        protected ObservableCollection<ReportDBPreviewViewModel> _sets;

        #endregion

        #region Command Fields

        /// <summary>
        /// Shared by every preview in this folder, so the commands always act on this folder's
        /// SelectedSets.
        /// </summary>
        protected CommandsViewModel _childCommands;
        CommandViewModel _deleteReportsCommand;
        CommandViewModel _OpenReportsCommand;
        CommandViewModel _ReportPropertiesCommand;

        #endregion

        #region Constructor
        public RPTDirectoryViewModel(RPTDirectory directory, RPTDirectoryViewModel parent)
            : base(directory, parent)
        {
        }
        #endregion

        #region Command Handlers
        protected override void InitializeCommandsInternal()
        {
            // The base items are added first, then the folder delete item is appended after them.
            base.InitializeCommandsInternal();

            _menuItems.Add(null);
            // Sends the whole folder to the recycle bin. It is enabled through CanDeleteFolder,
            // which adds the MoveDeleteReports permission to the base rule.
            CommandViewModel DeleteFolderCommand = new CommandViewModel(new RelayCommand(nullObj => FileOperations.MoveReportFolderToRecycleBin(Directory), nullObj => CanDeleteFolder), Resources.DeleteFolder);
            LocalizationHelpers.BindLocalizedStringToObject(DeleteFolderCommand, gb.A(1023683269), gb.A(1023698947));
            _menuItems.Add(DeleteFolderCommand);
            // The selection is copied with ToArray when the command runs. Dialogs or reloads
            // during execution therefore cannot change the list being processed.
            OpenReportsCommand = new CommandViewModel(new RelayCommand(val => OpenReports(SelectedSets.ToArray()), Open_CanExecute),Resources.OpenReport);
            LocalizationHelpers.BindLocalizedStringToObject(OpenReportsCommand, gb.A(1023684175),gb.A(1023698947));
            CommandViewModel MoveReportsCommand = new CommandViewModel(new RelayCommand(val => MoveReports(SelectedSets.ToArray()), Move_CanExecute),Resources.MoveToFolder);
            LocalizationHelpers.BindLocalizedStringToObject(MoveReportsCommand, gb.A(1023683083),gb.A(1023698947));
            // Indexing [0] relies on Rename_CanExecute requiring exactly one selected item.
            CommandViewModel RenameReportCommand = new CommandViewModel(new RelayCommand(val => RenameReport(SelectedSets[0]), Rename_CanExecute),Resources.RenameReport);
            LocalizationHelpers.BindLocalizedStringToObject(RenameReportCommand, gb.A(1023680938),gb.A(1023698947));
            CommandViewModel SaveReportsToFilesCommand = new CommandViewModel(new RelayCommand(val => SaveReportsToFiles(SelectedSets.ToArray()), SaveToFile_CanExecute),Resources.SaveToFile);
            LocalizationHelpers.BindLocalizedStringToObject(SaveReportsToFilesCommand, gb.A(1023680919),gb.A(1023698947));
            // Enabled only for a single selection, so First always has an item when the command is
            // invoked.
            ReportPropertiesCommand = new CommandViewModel(new RelayCommand(val => ViewProperties(SelectedSets.First()), val => SelectedSets.Count == 1),Resources.ViewProperties);
            LocalizationHelpers.BindLocalizedStringToObject(ReportPropertiesCommand, gb.A(1023681010),gb.A(1023698947));

            // Reading DeleteReportsCommand here creates it lazily if it does not yet exist.
            _childCommands = new CommandsViewModel(OpenReportsCommand, MoveReportsCommand, RenameReportCommand, null, SaveReportsToFilesCommand, null, DeleteReportsCommand);
        }

        private void ViewProperties(IReportPreview report)
        {
           // Opens modally, with the preview itself as the data context.
           ReportPropertiesWindow window = new ReportPropertiesWindow { DataContext = report };
            window.ShowDialog();
        }

        void OpenReports(IEnumerable<IReportPreview> toOpen)
        {
            // Every selected report is loaded through GetReport and handed to
            // MainWindowRef.CheckDisplayReport, all under one loading screen.
            Helpers.DisplayLoadingScreen(() =>
                                            {
                                                foreach (var report in toOpen)
                                                {
                                                    MainWindowRef.CheckDisplayReport(report.GetReport());
                                                }
                                            });
        }

        void MoveReports(IEnumerable<IReportPreview> models)
        {
            TreeViewSelectWindow view = new TreeViewSelectWindow(false, true);
            bool? result = view.ShowDialog();
            // Only an explicit true result moves anything. The chosen folder's CopyObjectsHere
            // decides how each preview type is handled.
            if (result.HasValue && result.Value)
            {
                view.SelectedDirectory.CopyObjectsHere(models);
            }
        }
        void RenameReport(IReportPreview model)
        {
            var report = model.GetReport();
            InputDialog input = new InputDialog(Resources.EnterNewReportNameColon, Resources.EnterNewReportName, report.Title);
            // The InputDialog is shown through its Window cast. Cancelling does nothing.
            if (((Window)input).ShowDialog().Value)
            {
                // The title is changed by database key. The cached report is then purged so the
                // next GetReport returns the new title. ReloadReports then refreshes the folder's
                // entities and raises change notifications.
                FileOperations.ChangeReportTitle(report.DatabaseKey, input.Input);
                ReportCache.PurgeFromCache(report);
                ReloadReports();
            }
        }
        void SaveReportsToFiles(IEnumerable<IReportPreview> models)
        {
            // Saving stops at the first UISave that returns false. For example, if the second of
            // three saves fails, the third is never attempted.
            foreach (var model in models)
            {
                if (!FileSaver.UISave(model.GetReport()))
                {
                    break;
                }
            }
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// Raises a notification only; nothing is reloaded from the database.
        /// </summary>
        internal void ForceRefresh()
        {
            OnPropertyChanged("Reports");
        }
        internal void ReloadReports()
        {
            // Returns without notifying when there is no RPTDirectory or it has no Reports
            // association.
            if (Directory == null || Directory.Reports == null)
            {
                return;
            }
            FileOperations.RefreshObjects(Directory.Reports);
            OnPropertyChanged("ReportPreviews");
            OnPropertyChanged("Reports");
        }
        internal void RefreshReport(LORRIRIA.Reports.MTReport report)
        {
            VelleNix.IHaveDatabaseKey key = report;
            // Reading Reports here builds _sets if it has not been built yet. A report with no
            // matching preview is ignored.
            var model = Reports.FirstOrDefault(a => a.DatabaseKey == key.DatabaseKey);
            if (model == null)
            {
                return;
            }
            // Only this one entity is refreshed, not the whole folder.
            FileOperations.RefreshObjects(new[] { model.Report });
            OnPropertyChanged("Reports");
        }
        #endregion

        #region Protected Functions
        protected override DBDirectoryViewModel CreateViewModelChild(Directory child)
        {
            // Recycle directories get their own view model type. Every other child is cast with
            // "as", which yields null for types other than RPTDirectory.
            if (child is RPTRecycleDirectory)
            {
                return new RPTRecycleDirectoryViewModel(child as RPTRecycleDirectory, this);
            }

            return new RPTDirectoryViewModel(child as RPTDirectory, this);
        }
        #endregion

        #region Public Properties
        public CommandViewModel OpenReportsCommand
        {
            get
            {
                return _OpenReportsCommand;
            }
            private set
            {
                _OpenReportsCommand = value;
            }
        }
        public CommandViewModel DeleteReportsCommand
        {
            get
            {
                if (_deleteReportsCommand == null)
                {
                    _deleteReportsCommand = new CommandViewModel(new RelayCommand(
                        val =>
                            {
                                // The recycle flag is true when deleting from inside a recycle
                                // folder. The selected previews are cast to
                                // ReportDBPreviewViewModel to reach their Report entities.
                                var recycle = Directory is RPTRecycleDirectory;
                                FileSaver.ConfirmReportDelete(SelectedSets.Cast<ReportDBPreviewViewModel>().Select(a => a.Report).ToArray(),recycle);
                            }, Delete_CanExecute),Resources.Delete);
                    LocalizationHelpers.BindLocalizedStringToObject(_deleteReportsCommand, gb.A(1023684069),gb.A(1023698947));
                }
                return _deleteReportsCommand;
            }
        }
        public CommandViewModel ReportPropertiesCommand
        {
            get
            {
                return _ReportPropertiesCommand;
            }
            private set
            {
                _ReportPropertiesCommand = value;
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
                // Assigning the same instance raises nothing. Commands read SelectedSets when they
                // run, so a replaced collection takes effect immediately.
                if (value == _SelectedSets)
                {
                    return;
                }
                _SelectedSets = value;
                OnPropertyChanged(gb.A(1023684044));
            }
        }
        public RPTDirectory Directory
        {
            get
            {
                // Null when the wrapped directory is not an RPTDirectory.
                return _directory as RPTDirectory;
            }
        }
        public virtual ReadOnlyObservableCollection<ReportDBPreviewViewModel> Reports
        {
            get
            {
                if (_sets == null)
                {
                    // The folder is populated from the database only when
                    // DatabaseAccess.CanLoadReports allows it. The previews are then built from
                    // GetReportsFromDirectory either way.
                    if (DatabaseAccess.CanLoadReports(Directory))
                    {
                        FileOperations.PopulateFolder(_directory);
                    }
                    _sets = new ObservableCollection<ReportDBPreviewViewModel>(FileOperations.GetReportsFromDirectory(Directory).Select(val => new ReportDBPreviewViewModel(val, _childCommands)).ToList());
                    // Subscribed once, at the same moment _sets is first built, so the handler
                    // always has a list to update.
                    Directory.Reports.AssociationChanged += Reports_AssociationChanged;

                }
                // Each read wraps the same _sets in a new read-only view.
                return new ReadOnlyObservableCollection<ReportDBPreviewViewModel>(_sets);
            }
            
        }
        void Reports_AssociationChanged(object sender, CollectionChangeEventArgs e)
        {
            switch (e.Action)
            {
                case CollectionChangeAction.Add:
                    // The preview is created on the calling thread, but the bound collection is
                    // changed later through Dispatcher.BeginInvoke. IsExpanded is set right away,
                    // before that queued add runs.
                    var newDS = new ReportDBPreviewViewModel(e.Element as Report, _childCommands);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                                              {  
                                                                                  _sets.Add(newDS);
                                                                                  OnPropertyChanged("Reports");
                                                                              }));
                    IsExpanded = true;
                    break;
                
                case CollectionChangeAction.Remove:
                    // The lookup runs immediately, by Report reference. When nothing matches, no
                    // removal is queued.
                    var model = _sets.FirstOrDefault(a=>a.Report == (e.Element as Report));
                    if (model != null)
                        Application.Current.Dispatcher.BeginInvoke(new Action(()=>
                                                                                   {
                                                                                       _sets.Remove(model);
                                                                                       OnPropertyChanged("Reports");
                                                                                   }));
                    break;

                // Refresh events are ignored, so the list is not rebuilt from them.
                case CollectionChangeAction.Refresh:
                    break;
            }
        }
        #endregion

        #region CanExecute Command Functions
        /// <summary>
        /// Delete and Move use the same rule: a non-empty selection, an unexpired trial and the
        /// MoveDeleteReports permission.
        /// </summary>
        protected virtual bool Delete_CanExecute(object obj)
        {
            return SelectedSets.Count > 0 && !Secure.IsTrialExpired && Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteReports);
        }
        /// <summary>
        /// Opening needs no permission, only a selection and an unexpired trial.
        /// </summary>
        protected virtual bool Open_CanExecute(object obj)
        {
            return (SelectedSets.Count > 0 && !Secure.IsTrialExpired);
        }
        protected virtual bool Move_CanExecute(object obj)
        {
            return SelectedSets.Count > 0 && !Secure.IsTrialExpired && Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteReports);
        }
        /// <summary>
        /// Besides a single selection, renaming requires that the report has no signing user or
        /// that user is not locked, an unexpired trial and the MoveDeleteReports permission.
        /// </summary>
        protected virtual bool Rename_CanExecute(object obj)
        {
            // Disable the rename command if there is an open MTReport that references the DataSet
            return SelectedSets.Count == 1 
                && (SelectedSets[0].SignedUser == null
                || !SelectedSets[0].SignedUser.IsLocked)
                && !MainWindow.OpenReports.Select(r => r).ToList().Any(r => r.DatabaseKey == ((SelectedSets[0] as IHaveDatabaseKey).DatabaseKey))
                && !Secure.IsTrialExpired && Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteReports);
        }
        /// <summary>
        /// Saving is gated by SavePrintDatasets rather than MoveDeleteReports.
        /// </summary>
        protected virtual bool SaveToFile_CanExecute(object obj)
        {
            return SelectedSets.Count > 0 && !Secure.IsTrialExpired && Secure.CurrentUserHasPermission(UserPermissions.SavePrintDatasets);
        }
        #endregion

        public override bool CanDeleteFolder
        {
            get
            {
                return base.CanDeleteFolder && Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteReports);
            }
        }

        public override void CopyObjectsHere(IEnumerable<object> o)
        {
            // Database previews are moved into this folder. File previews have their loaded report
            // passed to OpenFiles.Report.Put. Objects of any other type are skipped.
            foreach (var model in o.OfType<ReportDBPreviewViewModel>())
            {
                FileOperations.MoveReport(model.Report, Directory);
            }

            foreach (var model in o.OfType<ReportFilePreviewViewModel>())
            {
                OpenFiles.Report.Put(model.GetReport());
            }
        }
        public override bool CanCopyHere(DirectoryViewModel folder)
        {
            // Only report folders are accepted as sources, in addition to the base rule, an
            // unexpired trial and the move permission.
            return base.CanCopyHere(folder) && !Secure.IsTrialExpired && Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteReports) && folder is RPTDirectoryViewModel;
        }
    }
}
