/*
 * A recycle-bin folder for reports. Opening, moving, saving and adding subfolders are turned off.
 * Its menu offers two commands, empty and restore. Each listed item offers restore-selected and
 * the inherited delete. Dropping folders here moves them into the bin. Both menu commands share
 * one availability check, and the per-item restore has its own check, which requires a non-empty
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PRIRONOR;
using ObdaLio.Helpers;
using LORRIRIA.Helper_Classes;
using LORRIRIA.ReportViewerClasses;
using LORRIRIA.Security;
using LORRIRIA.DirectoryClasses;
using LORRIRIA.Database;

namespace LORRIRIA.DirectoryClasses
{
  public class RPTRecycleDirectoryViewModel : RPTDirectoryViewModel
  {
    protected override void InitializeCommandsInternal()
    {
      // Empty and restore-all share CanEmpty. They are enabled only when the trial has not
      // expired, the user may move or delete reports, and the bin holds at least one report or
      // child folder.
      CommandViewModel emptyDeletedItemsCommand = new CommandViewModel(new RelayCommand(val => PermanentDelete(), 
        val => CanEmpty), Properties.Resources.EmptyDeletedItems);
      LocalizationHelpers.BindLocalizedStringToObject(emptyDeletedItemsCommand, "Properties.Resources.EmptyDeletedItems",
        "Name");
      CommandViewModel restoreDeletedItemsCommand = new CommandViewModel(new RelayCommand(val => Restore(),
        val => CanEmpty), Properties.Resources.RestoreDeletedItems);
      LocalizationHelpers.BindLocalizedStringToObject(restoreDeletedItemsCommand, "Properties.Resources.RestoreDeletedItems",
        "Name");
      _menuItems.Add(emptyDeletedItemsCommand);
      _menuItems.Add(restoreDeletedItemsCommand);

      CommandViewModel restoreCommand = new CommandViewModel(new RelayCommand(
        @var =>
        {
          // OfType passes on only the selected items that are report previews, so any other
          // selected kind is skipped.
          MTDB.RestoreDeletedReports(SelectedSets.OfType<ReportDBPreviewViewModel>().Select(a => a.Report).ToArray());
        }, CanRestore),
        LORRIRIA.Properties.Resources.Restore);
      LocalizationHelpers.BindLocalizedStringToObject(restoreCommand, "Properties.Resources.Restore",
        "Name");
      // The per-item commands pair the restore-selected command with the base class's
      // DeleteReportsCommand.
      _childCommands = new CommandsViewModel(new CommandViewModel[] { restoreCommand, DeleteReportsCommand });
    }

    protected override DBDirectoryViewModel CreateViewModelChild(Directory child)
    {
      // Any attempt to build a view model for a child directory throws, so the bin never shows
      // subfolders.
      throw new NotImplementedException(Properties.ExceptionsRes.RecycleBinsCannotHaveSubfolders);
    }

    #region Overrides

    /// <summary>
    /// Reports in the bin cannot be opened, moved or saved to a file.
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

    #region Drag-and-Drop

    public override void CopyFoldersHere(IEnumerable<DirectoryViewModel> folders)
    {
      // Dropped folders are sent to the recycle bin instead of being copied. The cast throws
      // InvalidCastException if a dropped folder is not an RPTDirectoryViewModel.
      foreach (var item in folders)
      {
        MTDB.MoveReportFolderToRecycleBin(((RPTDirectoryViewModel)item).Directory); 
      }
    }

    #endregion // Drag-and-Drop

    #endregion // Overrides

    protected override Uri IconURI
    {
      get
      {
        return new Uri(Properties.Resources.RecycleBinIcon, UriKind.Absolute);
      }
    }

    #region Overrides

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
        return Properties.Resources.DeletePreviewText;
      }
    }

    #endregion


    #region Private
    #region Commands/Methods

    private void PermanentDelete()
    {
      MessageBoxResult result = MessageBox.Show(Properties.Resources.PermDeleteConfirmation, Properties.Resources.AreYouSure, MessageBoxButton.YesNo);
      // Any answer other than Yes leaves the bin as it is.
      if (result == MessageBoxResult.Yes)
      {
        MTDB.EmptyDeletedReports();
      }
    }

    private bool CanEmpty
    {
      get
      {
        return (!Secure.IsTrialExpired)
                  && (Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteReports))
                  && (Reports.Count > 0 || Children.Count > 0);
      }
    }

    private void Restore()
    {
      // Calls the overload with no report list, unlike the per-item restore, which passes the
      // current selection.
      MTDB.RestoreDeletedReports();
    }

    /// <summary>
    /// Same trial and permission checks as CanEmpty, but it also needs at least one selected item
    /// instead of a non-empty bin.
    /// </summary>
    private bool CanRestore(object a)
    {
      return (!Secure.IsTrialExpired)
                && (Secure.CurrentUserHasPermission(UserPermissions.MoveDeleteReports)
                && (SelectedSets.Count > 0));
    }

    #endregion // Commands/Methods
    #endregion // Private
  }
}
