/*
 * Defines two directory view models for dataset trees: a root node with its own icon, and a
 * recycle bin that holds deleted datasets. The recycle bin builds its commands in
 * InitializeCommandsInternal. Empty and Restore All go into the menu items, while Restore and the
 * inherited delete command become the commands for selected child datasets. Datasets dropped on
 * the bin go through a delete confirmation, and each dropped folder is moved to the recycle area
 * through MTDB. The bin refuses subfolders, opening and moving, and its commands check the trial
 * state and the user's permissions before they are enabled.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Security;
using ObdaLio.Helpers;

namespace LORRIRIA.DirectoryClasses
{
    public class DSHiddenRootDirectoryViewModel : DSDirectoryViewModel
    {
        protected override System.Uri IconURI => new System.Uri("pack://application:,,,/WPFVistaUI;component/Assets/Icons/Folder_open_blue_256.png", System.UriKind.Absolute);

        public override bool IsRoot => true;
    }

    public class DSRecycleDirectoryViewModel : DSDirectoryViewModel
    {
        protected override void InitializeCommandsInternal()
        {
            var empty = new CommandViewModel(
                new RelayCommand(
                    a =>
                        {
                            // Nothing is emptied unless the user answers Yes in the confirmation
                            // dialog.
                            if (System.Windows.MessageBox.Show(Resources.PermDeleteConfirmation, Resources.AreYouSure, MessageBoxButton.YesNo)
                                == MessageBoxResult.Yes)
                            {
                                MTDB.EmptyDeletedDatasets();
                            }
                        },
                    CanEmpty),
                Resources.EmptyDeletedItems);
            empty.BindLocalizedStringToObject("EmptyDeletedItems", "Name");
            _menuItems.Add(empty);

            // Restore All shares CanEmpty with the Empty command, so both menu items are enabled
            // under the same conditions.
            var restoreAll = new CommandViewModel(
                new RelayCommand(
                    a =>
                        {
                            MTDB.RestoreDeletedDatasets();
                        },
                    CanEmpty),
                Resources.RestoreDeletedItems);
            restoreAll.BindLocalizedStringToObject("RestoreDeletedItems", "Name");
            _menuItems.Add(restoreAll);

            // Restore acts only on the current selection; it is not added to the menu items but
            // placed in the child commands below, together with the inherited delete command.
            var restore = new CommandViewModel(
                new RelayCommand(
                    var => MTDB.RestoreDeletedDatasets(SelectedSets.Select(a => a.Dataset).ToArray()),
                    CanRestore),
                Resources.Restore);
            restore.BindLocalizedStringToObject("Restore", "Name");


            _childCommands = new CommandsViewModel(restore, DeleteDatasetsCommand);
        }

        protected override DBDirectoryViewModel CreateViewModelChild(Directory child)
        {
            // Any attempt to build a child view model throws with a localized message, so the
            // recycle bin cannot show subfolders.
            throw new System.NotImplementedException(ExceptionsRes.RecycleBinsCannotHaveSubfolders);
        }

        protected override bool CanOpen(object sender)
        {
            return false;
        }

        private bool CanEmpty(object nullObj)
        {
            // Example: with the trial active, the permission granted, an empty Datasets list and
            // one child folder, the result is true.
            return !Secure.IsTrialExpired && Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteDatasets)
                   && (Directory.Datasets.Count > 0 || Children.Count > 0);
        }

        protected override System.Uri IconURI => new System.Uri("pack://application:,,,/WPFVistaUI;component/Assets/Icons/Recycle_bin_142.png", System.UriKind.Absolute);

        public override bool IsRecycleBin => true;

        public override bool CanAddFolder => false;

        public override string PreviewText => Resources.DeletePreviewText;

        public override void CopyObjectsHere(IEnumerable<object> o)
        {
            // Every dropped object must be a DatasetPreviewViewModel, since Cast throws
            // InvalidCastException otherwise; the datasets are passed to the delete confirmation
            // with false as its second argument.
            UIResponseHelpers.ConfirmDatasetDelete(o.Cast<DatasetPreviewViewModel>().Select(a => a.Dataset), false);
        }

        protected override bool Move_CanExecute(object obj)
        {
            return false;
        }

        public override void CopyFoldersHere(IEnumerable<DirectoryViewModel> folders)
        {
            foreach (var folder in folders)
            {
                // Each folder must be a DBDirectoryViewModel or the cast throws; if its Directory
                // is not a DSDirectory, the as cast passes null to MTDB.
                MTDB.MoveDSFolderToRecycle(((DBDirectoryViewModel)folder).Directory as DSDirectory);
            }
        }

        private bool CanRestore(object a)
        {
            // Enabled only when at least one dataset is selected, the trial has not expired and
            // the user holds the MoveDeleteReports permission.
            return !Secure.IsTrialExpired && Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteReports) && SelectedSets.Count > 0;
        }
    }
}
