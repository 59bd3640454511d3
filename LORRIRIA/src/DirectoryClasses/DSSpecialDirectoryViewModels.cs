/*
 * View models for three special dataset folders: the hidden root, the recycle bin and search
 * results. Each one derives from DSDirectoryViewModel and overrides its icon, flags, commands,
 * drop handling or child creation. The recycle bin sends empty, restore and move requests to
 * DatabaseManager, and these are gated by Secure trial and permission checks. Search results have
 * no backing directory and list whatever collection is assigned to SearchSets.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using VelleNix;
using ObdaLio.Helpers;
using LORRIRIA;
using Microsoft.Win32;
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Security;

namespace LORRIRIA.DirectoryClasses
{
    public class DSHiddenRootDirectoryViewModel : DSDirectoryViewModel
    {
        /// <summary>
        /// The hidden root is passed to the base with no parent, and IsRoot marks it as the top of
        /// the tree.
        /// </summary>
        public DSHiddenRootDirectoryViewModel(DSHiddenRoot directory)
            : base(directory, null) { }

        protected override Uri IconURI => new Uri("pack://application:,,,/VelleNix;component/DRIcons/DIRIcon1.5.png", UriKind.Absolute);
        public override bool IsRoot => true;
    }

    public class DSRecycleDirectoryViewModel : DSDirectoryViewModel
    {
        public DSRecycleDirectoryViewModel(DSRecycleDirectory directory, DSDirectoryViewModel parent)
            : base(directory, parent) { }

        /// <summary>
        /// Two menu commands go into _menuItems: empty the bin and restore everything in it. Both
        /// share CanEmpty. A third command restores only the current selection, and it is paired
        /// with DeleteDatasetsCommand as the per-item child commands.
        /// </summary>
        protected override void InitializeCommandsInternal()
        {
            var emptyCommand = new CommandViewModel(new RelayCommand(a =>
                {
                    // A permanent delete runs only after the user answers Yes. Answering No leaves
                    // the bin untouched.
                    if (MessageBox.Show(Properties.Resources.PermDeleteConfirmation, Properties.Resources.AreYouSure,
                        MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        DatabaseManager.EmptyDeletedDatasets();
                }, CanEmpty), Properties.Resources.EmptyDeletedItems);
            // Name is bound to the resource key, so the caption comes from the localized string
            // and not only from the text passed to the constructor.
            LocalizationHelpers.BindLocalizedStringToObject(emptyCommand, nameof(Properties.Resources.EmptyDeletedItems), nameof(emptyCommand.Name));
            _menuItems.Add(emptyCommand);

            var restoreAllCommand = new CommandViewModel(new RelayCommand(a => DatabaseManager.RestoreDeletedDatasets(), CanEmpty),
                    Properties.Resources.RestoreDeletedItems);
            LocalizationHelpers.BindLocalizedStringToObject(restoreAllCommand, nameof(Properties.Resources.RestoreDeletedItems), nameof(restoreAllCommand.Name));
            _menuItems.Add(restoreAllCommand);

            // SelectedSets is read and copied with ToArray when the command executes, not when it
            // is created.
            var restoreCommand = new CommandViewModel(
                new RelayCommand(param => DatabaseManager.RestoreDeletedDatasets(
                    SelectedSets.Select(a => a.Dataset).ToArray()), CanRestore), Properties.Resources.Restore);
            LocalizationHelpers.BindLocalizedStringToObject(restoreCommand, nameof(Properties.Resources.Restore), nameof(restoreCommand.Name));

            _childCommands = new CommandsViewModel(restoreCommand, DeleteDatasetsCommand);
        }

        protected override DBDirectoryViewModel CreateViewModelChild(Directory child)
        {
            // A recycle bin has no subfolders, so any attempt to build a child view model throws.
            throw new NotImplementedException(Properties.ExceptionsRes.RecycleBinsCannotHaveSubfolders);
        }

        protected override bool CanOpen(object sender) => false;

        /// <summary>
        /// This returns false when the trial has expired or the user lacks MoveDeleteDatasets.
        /// Otherwise it returns true if the bin holds datasets or child folders. For example, 0
        /// datasets and 1 child gives true.
        /// </summary>
        private bool CanEmpty(object nullObj)
        {
            if (Secure.IsTrialExpired || !Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteDatasets))
                return false;
            if (Directory.Datasets.Count > 0)
                return true;
            return Children.Count > 0;
        }

        protected override Uri IconURI => new Uri("pack://application:,,,/VelleNix;component/DRIcons/Trash_91_0_Regular.png",
            UriKind.Absolute);
        public override bool IsRecycleBin => true;
        public override bool CanAddFolder => false;

        public override string PreviewText => Properties.Resources.DeletePreviewText;

        /// <summary>
        /// Items dropped here are soft deleted through the confirmation dialog. Every item must be
        /// a DatasetPreviewViewModel, or the Cast throws.
        /// </summary>
        public override void CopyObjectsHere(IEnumerable<object> o)
        {
            DialogHelpers.ConfirmDatasetDelete(o.Cast<DatasetPreviewViewModel>().Select(a => a.Dataset), false); // Soft Delete
        }

        protected override bool Move_CanExecute(object obj)
        {
            return false;
        }

        /// <summary>
        /// Each dropped folder's directory is cast with as, so a directory that is not a
        /// DSDirectory reaches MoveDSFolderToRecycle as null.
        /// </summary>
        public override void CopyFoldersHere(IEnumerable<DirectoryViewModel> folders)
        {
            foreach (var vm in folders.Cast<DBDirectoryViewModel>())
                DatabaseManager.MoveDSFolderToRecycle(vm.Directory as DSDirectory);
        }

        /// <summary>
        /// Restoring uses the same trial and permission gates as CanEmpty, and it also needs at
        /// least one selected dataset.
        /// </summary>
        private bool CanRestore(object a)
        {
            if (Secure.IsTrialExpired || !Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteDatasets))
                return false;
            return SelectedSets.Count > 0;
        }
    }

    /// <summary>
    /// There is no backing directory, so the base gets null for both directory and parent. Name and
    /// the result list are stored here instead.
    /// </summary>
    public class DSSearchResultsViewModel : DSDirectoryViewModel
    {
        private string _Name;
        private ObservableCollection<DatasetPreviewViewModel> _SearchSets;

        public DSSearchResultsViewModel()
            : base(null, null) { }

        public override string Name 
        { 
            get => _Name; 
            set
            {
                if (value == _Name)
                    return;
                _Name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Commands are built lazily on the first read, so the child commands exist before any
        /// result rows use them.
        /// </summary>
        public CommandsViewModel ChildCommands
        {
            get
            {
                if (_childCommands == null)
                    InitializeCommands();
                return _childCommands;
            }
        }

        protected override DBDirectoryViewModel CreateViewModelChild(Directory child)
        {
            throw new NotImplementedException(Properties.ExceptionsRes.CannotHaveChildren);
        }

        public override bool CanAddFolder => false;
        /// <summary>
        /// This is always null, since search results belong to no real folder.
        /// </summary>
        public DSDirectory Directory => null;

        public ObservableCollection<DatasetPreviewViewModel> SearchSets
        {
            get => _SearchSets;
            set
            {
                if (value == _SearchSets)
                    return;
                // Datasets is derived from SearchSets, so replacing the collection raises change
                // notices for both.
                _SearchSets = value;
                OnPropertyChanged("SearchSets");
                OnPropertyChanged("Datasets");
            }
        }

        /// <summary>
        /// A new read-only wrapper is built over the current SearchSets on every read. SearchSets
        /// must be assigned before Datasets is read.
        /// </summary>
        public override ReadOnlyObservableCollection<DatasetPreviewViewModel> Datasets =>
            new ReadOnlyObservableCollection<DatasetPreviewViewModel>(_SearchSets);

        public override bool CanCopyHere(DirectoryViewModel folder)
        {
            return false;
        }
    }
}
