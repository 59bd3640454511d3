/*
 * Three directory view models specialise the report tree. The recycle bin can only be emptied,
 * restored from or sent folders. The search-results node is not backed by a directory and shows
 * whatever list is assigned to SearchReports. The collection node mirrors a collection's previews,
 * minus its header, into a lazily built list that a CollectionChanged handler keeps in step. A
 * collection's name lives on the header report's Title and is saved only when a name edit
 * completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObdaLio.Helpers;
using LORRIRIA.Database;
using LORRIRIA.DirectoryClasses;
using System.Collections.ObjectModel;
using System.Diagnostics;
using LORRIRIA.Reports;
using PRIRONOR.Cloud.DB.API;
using PRIRONOR.Cloud.Common;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Security;
using System.Windows;
using LORRIRIA.Properties;
using Directory = LORRIRIA.Database.Directory;

namespace LORRIRIA.DirectoryClasses
{
    public class RPTRecycleDirectoryViewModel : RPTDirectoryViewModel
    {
        public RPTRecycleDirectoryViewModel(RPTRecycleDirectory directory, RPTDirectoryViewModel parent) : base(directory, parent) { }

        protected override void InitializeCommandsInternal()
        {
            // Both menu commands share CanEmpty, so restoring everything is offered under the same
            // conditions as emptying the bin.
            CommandViewModel empty = new CommandViewModel(new RelayCommand(val => PermanentDelete() , val => CanEmpty), Resources.EmptyDeletedItems);
            LocalizationHelpers.BindLocalizedStringToObject(empty, nameof(Resources.EmptyDeletedItems), nameof(empty.Name));
            CommandViewModel restore = new CommandViewModel(new RelayCommand(val => Restore() , val => CanEmpty), Resources.RestoreDeletedItems);
            LocalizationHelpers.BindLocalizedStringToObject(restore, nameof(Resources.RestoreDeletedItems), nameof(restore.Name));
            _menuItems.Add(empty);
            _menuItems.Add(restore);

            // Restores only the current selection, and only the selected items that are
            // ReportDBPreviewViewModel; other selected objects are dropped before the call.
            var restoreAll = new CommandViewModel(new RelayCommand(var => DatabaseManager.RestoreDeletedReports(SelectedSets.OfType<ReportDBPreviewViewModel>().Select(a => a.Report).ToArray()), CanRestore), Resources.Restore);
            LocalizationHelpers.BindLocalizedStringToObject(restoreAll, nameof(Resources.Restore), nameof(restoreAll.Name));
            // Pairs restore-selected with the inherited delete command as the commands shown for
            // items inside the bin.
            _childCommands = new CommandsViewModel(restoreAll, DeleteReportsCommand);
        }
        public override bool CanAddFolder => false;

        protected override DBDirectoryViewModel CreateViewModelChild(Directory child)
        {
            // The bin never has subfolders, so any attempt to build a child view model for it
            // fails here.
            throw new NotImplementedException(ExceptionsRes.RecycleBinsCannotHaveSubfolders);
        }
        /// <summary>
        /// Opening, moving and saving to file are all disabled for the bin itself.
        /// </summary>
        protected override bool Open_CanExecute(object obj)
        {
            return false;
        }
        protected override bool Move_CanExecute(object obj)
        {
            return false;
        }
        protected override bool SaveToFile_CanExecute(object obj)
        {
            return false;
        }
        public override void CopyFoldersHere(IEnumerable<DirectoryViewModel> folders)
        {
            // Dropping folders on the bin moves each one to the recycle bin rather than copying
            // it; the cast throws InvalidCastException for any folder that is not an
            // RPTDirectoryViewModel.
            foreach (DirectoryViewModel directory in folders)
            {
                var dir = ((RPTDirectoryViewModel)directory).Directory;
                DatabaseManager.MoveReportFolderToRecycleBin(dir);
            }
        }
        protected override Uri IconURI => new Uri("pack://application:,,,/ZenveLor Inc.;component/Images/Device_Manager/TrashCanEmpty_16x16.png", System.UriKind.Absolute);

        public override bool IsRecycleBin => true;

        public override string PreviewText => Resources.DeletePreviewText;

        private void PermanentDelete()
        {
            // Anything other than Yes leaves the deleted items in place.
            if (MessageBox.Show(Resources.PermDeleteConfirmation, Resources.AreYouSure, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                DatabaseManager.EmptyDeletedReports();
            }
        }
        /// <summary>
        /// Enabled only when the trial is not expired, the user may move or delete reports, and the
        /// bin holds something; for example one report and no child folders is enough.
        /// </summary>
        private bool CanEmpty => (!Secure.IsTrialExpired && Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteReports) && (Reports.Count > 0 || Children.Count > 0));
        private void Restore()
        {
            // Called without the selection, unlike the restoreAll command built above.
            DatabaseManager.RestoreDeletedReports();
        }

        /// <summary>
        /// The command parameter is ignored; only the trial, the permission and a non-empty
        /// selection matter.
        /// </summary>
        private bool CanRestore(object a)
        {
            return (!Secure.IsTrialExpired &&
                    Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteReports) &&
                    SelectedSets.Count > 0);
        }
    }
    public class RPTSearchResultsViewModel : RPTDirectoryViewModel
    {
        /// <summary>
        /// Built with no directory and no parent, since the results do not live in the tree.
        /// </summary>
        public RPTSearchResultsViewModel() : base(null, null) { }

        public CommandsViewModel ChildCommands
        {
            get
            {
                // Commands are created on the first read of ChildCommands and reused after that.
                if (_childCommands == null)
                    InitializeCommands();
                return _childCommands;
            }
        }
        public override string Name
        {
            get => _Name;
            set
            {
                // Skipping equal values avoids raising change notifications when nothing changed.
                if (value == _Name) return;
                _Name = value;
                OnPropertyChanged(nameof(Name));
            }

        }
        protected override DBDirectoryViewModel CreateViewModelChild(Directory child)
        {
            throw new NotImplementedException(ExceptionsRes.CannotHaveChildren);
        }

        public override bool CanAddFolder => false;

        /// <summary>
        /// Always null, because search results have no backing directory.
        /// </summary>
        public DSDirectory Directory => null;

        public ObservableCollection<ReportDBPreviewViewModel> SearchReports
        {
            get => _SearchReports;
            set
            {
                if (value == _SearchReports)
                    return;
                _SearchReports = value;
                OnPropertyChanged(nameof(SearchReports));
                // Reports wraps this list, so views bound to Reports are told to refresh as well.
                OnPropertyChanged(nameof(Reports));
            }
        }
        /// <summary>
        /// A new wrapper is made on every read; SearchReports must be set first, because the
        /// wrapper constructor rejects a null list.
        /// </summary>
        public override ReadOnlyObservableCollection<ReportDBPreviewViewModel> Reports => new ReadOnlyObservableCollection<ReportDBPreviewViewModel>(_SearchReports);

        string _Name;
        ObservableCollection<ReportDBPreviewViewModel> _SearchReports;

        public override bool CanCopyHere(DirectoryViewModel folder) => false;
    }



    public class ReportCollectionViewModel : DirectoryViewModel, ICollectionViewModel
    {

        public ReportCollectionViewModel(MTReportCollection collection, RPTCollectionFileDirectoryViewModel parent) : base(parent)
        {
            _collection = collection;
            // The collection must contain a CollectionHeader preview, otherwise First throws
            // InvalidOperationException.
            _header = collection.Previews.First(a => a.Type == ReportType.CollectionHeader).GetReport() as PhantomReport;
        }



        public virtual ReadOnlyObservableCollection<ReportFilePreviewViewModel> Reports
        {
            get
            {
                // The list is built and the handler attached only once, on the first read, so
                // later reads never subscribe twice.
                if (_sets == null)
                {
                    // Header previews are left out here, and the handler below filters them the
                    // same way so both paths agree.
                    _sets = new ObservableCollection<ReportFilePreviewViewModel>(_collection.Previews.Where(a => a.Type != ReportType.CollectionHeader).Select(a => new ReportFilePreviewViewModel(a)));
                    _collection.Previews.CollectionChanged += Previews_CollectionChanged;
                }

                // Every read returns a fresh read-only wrapper over the same list, so callers
                // cannot change it directly.
                return new ReadOnlyObservableCollection<ReportFilePreviewViewModel>(_sets);
            }
        }

        private void Previews_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are mirrored; Replace, Move and Reset leave _sets unchanged and
            // break into an attached debugger.
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (var report in e.NewItems.Cast<ReportFileDB>().Where(a => a.Type != ReportType.CollectionHeader))
                    {
                        _sets.Add(new ReportFilePreviewViewModel(report));
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach (var report in e.OldItems.Cast<ReportFileDB>().Where(a => a.Type != ReportType.CollectionHeader))
                    {
                        // Finds the view model by comparing its Report with the removed item;
                        // First throws if no view model matches.
                        var report_vm = _sets.First(a => a.Report == report);
                        _sets.Remove(report_vm);
                    }
                    break;
                default:
                    if (Debugger.IsAttached)
                        Debugger.Break();
                    break;
            }
        }

        public MTReportCollection Collection => _collection;
        public override string Name
        {
            // Renaming only changes the header's Title in memory; CompleteNameEdit is what saves
            // it.
            get => _header.Title; 
            set
            {
                if (value == _header.Title) return;
                _header.Title = value;
                OnPropertyChanged(nameof(Name));
            }
        }
        protected override void CompleteNameEdit()
        {
            _header.Save();
        }

        MTReportCollection _collection;
        PhantomReport _header;
        /// <summary>
        /// if you modify sets remember to visit Previews_CollectionChanged
        /// </summary>
        ObservableCollection<ReportFilePreviewViewModel> _sets;

        public override int Offset => 6;

        public override bool CanCopyHere(DirectoryViewModel folder) => false;

        public override void CopyFoldersHere(IEnumerable<DirectoryViewModel> folder)
        {
            throw new NotImplementedException();
        }
        public override void CopyObjectsHere(IEnumerable<object> o)
        {
            // Items that are not ReportDBPreviewViewModel are skipped, so a mixed drop adds only
            // the database reports.
            object current = default(object);
            foreach (object item in o)
            {
                current = item;
                if (!(current is ReportDBPreviewViewModel))
                    continue;
                _collection.AddReport(current as ReportDBPreviewViewModel);
            }
        }

        protected override Uri IconURI => new Uri("pack://application:,,,/ZenveLor Inc.;component/Images/Drarivia-theme/ReportX16.png", System.UriKind.Absolute);

        /// <summary>
        /// The preview text names the target collection through its header title.
        /// </summary>
        public override string PreviewText => string.Format(Resources.AddToCollectionPreviewTextFormat, Name);

        /// <summary>
        /// Collections have no child folders; callers get null here rather than an empty list.
        /// </summary>
        public override ReadOnlyObservableCollection<DirectoryViewModel> Children => null;
    }
}
