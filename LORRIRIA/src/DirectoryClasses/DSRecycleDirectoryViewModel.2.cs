/*
 * Recycle-bin folder for deleted datasets. Its menu commands empty the bin permanently or restore
 * everything in it, and its per-item commands restore or delete only the selected datasets.
 * Datasets dropped here are handed to the delete-confirmation helper, and dropped folders are
 * moved to the recycle area. Opening, moving, adding folders and creating subfolder view models
 * are all refused. Whether a command is enabled depends on trial status, the current user's
 * permissions and whether there is anything to act on.
 */
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
namespace LORRIRIA.DirectoryClasses
{
    public class DSRecycleDirectoryViewModel : DSDirectoryViewModel
    {
        protected override void InitializeCommandsInternal()
        {
            // Emptying is permanent, so nothing is removed unless the user answers Yes; any other
            // answer leaves the bin untouched.
            Action<object> empty = delegate(object a)
            {
                if (MessageBox.Show(Resources.PermDeleteConfirmation, Resources.AreYouSure, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    global::DatabaseManager.EmptyDeletedDatasets();
                }
            };
            // Both bin-wide commands share CanEmpty, so emptying and restoring everything are
            // disabled while the bin holds no datasets and no child folders.
            CommandViewModel emptyCommand = new CommandViewModel(new ObdaLio.Helpers.RelayCommand(empty, new Predicate<object>(CanEmpty)), Resources.EmptyDeletedItems);
            LocalizationHelpers.BindLocalizedStringToObject(emptyCommand, global::StringResolver.GetString(1311455824), global::StringResolver.GetString(1311473325));
            _menuItems.Add(emptyCommand);
            Action<object> restore = delegate(object a)
            {
                global::DatabaseManager.RestoreDeletedDatasets();
            };
            CommandViewModel restoreCommand = new CommandViewModel(new ObdaLio.Helpers.RelayCommand(restore, new Predicate<object>(CanEmpty)), Resources.RestoreDeletedItems);
            LocalizationHelpers.BindLocalizedStringToObject(restoreCommand, global::StringResolver.GetString(1311455858), global::StringResolver.GetString(1311473325));
            _menuItems.Add(restoreCommand);
            // Restores only the datasets behind the current selection, copied into an array when
            // the command runs.
            CommandViewModel restoreDataPoint = new CommandViewModel(new ObdaLio.Helpers.RelayCommand(delegate(object var)
            {
                global::DatabaseManager.RestoreDeletedDatasets((from a in SelectedSets
                                            select a.Dataset).ToArray<Dataset>());
            }, new Predicate<object>(CanRestore)), Resources.Restore);
            LocalizationHelpers.BindLocalizedStringToObject(restoreDataPoint, global::StringResolver.GetString(1311455894), global::StringResolver.GetString(1311473325));
            // Replaces _childCommands with the item-level pair: restore for the selection, plus
            // the inherited DeleteDatasetsCommand.
            _childCommands = new CommandsViewModel(new CommandViewModel[]
            {
                restoreDataPoint,
                DeleteDatasetsCommand
            });
        }

        /// <summary>
        /// A recycle bin has no subfolder view models, so any attempt to build one throws.
        /// </summary>
        protected override DBDirectoryViewModel CreateViewModelChild(Database.Directory child)
        {
            throw new NotImplementedException(ExceptionsRes.RecycleBinsCannotHaveSubfolders);
        }

        protected override bool CanOpen(object sender)
        {
            return false;
        }
        private bool CanEmpty(object nullObj)
        {
            // Example: a bin with zero datasets but one child folder still allows emptying, as
            // does a bin with one dataset, provided the trial has not expired and the user has the
            // MoveDeleteDatasets permission.
            return !Secure.IsTrialExpired && Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteDatasets) && (Directory.Datasets.Count > 0 || Children.Count > 0);
        }

        protected override Uri IconURI
        {
            get
            {
                return new Uri(global::StringResolver.GetString(1311455886), UriKind.Absolute);
            }
        }

        public override bool IsRecycleBin
        {
            get
            {
                return true;
            }
        }

        public override bool CanAddFolder
        {
            get
            {
                return false;
            }
        }

        public override string PreviewText
        {
            get
            {
                return Resources.DeletePreviewText;
            }
        }

        public override void CopyObjectsHere(IEnumerable<object> o)
        {
            // Cast is lazy, so a dropped object that is not a DatasetPreviewViewModel throws only
            // when the helper enumerates the sequence.
            IEnumerable<DatasetPreviewViewModel> source = o.Cast<DatasetPreviewViewModel>();
            Func<DatasetPreviewViewModel, Dataset> selector = (DatasetPreviewViewModel a) => a.Dataset;
            global::DialogHelpers.ConfirmDatasetDelete(source.Select(selector), false);
        }

        protected override bool Move_CanExecute(object obj)
        {
            return false;
        }

        public override void CopyFoldersHere(IEnumerable<DirectoryViewModel> folders)
        {
            foreach (DirectoryViewModel directoryViewModel in folders)
            {
                // The hard cast throws for a folder that is not a DBDirectoryViewModel, and d
                // becomes null when its Directory is not a DSDirectory.
                DSDirectory d = ((DBDirectoryViewModel)directoryViewModel).Directory as DSDirectory;
                global::DatabaseManager.MoveDSFolderToRecycle(d);
            }
        }

        private bool CanRestore(object a)
        {
            // At least one selected set is required, so restoring is disabled while nothing is
            // selected.
            return !Secure.IsTrialExpired && Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteReports) && SelectedSets.Count > 0;
        }
    }
}
