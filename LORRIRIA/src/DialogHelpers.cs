/*
 * Drives the dialogs for saving, deleting and choosing places for reports, datasets and report
 * collections. Save helpers show a file or folder picker and set a wait cursor, restoring the
 * previous one in a finally block. They write a status line and an audit-trail entry only after
 * the save call returns. Delete helpers first check MainWindow.OpenReports so that anything open
 * is left alone, then either delete permanently after a confirmation or move items to the recycle
 * directories. The folder prompts share one tree picker and return the chosen directory's full
 * path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Timers;
using System.Data;
using LORRIRIA;
using LORRIRIA.Database;
using LORRIRIA.Reports;
using LORRIRIA.DirectoryClasses;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using LORRIRIA.Controls;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Security;
using System.Windows.Forms;

static class DialogHelpers
{
    /// <summary>
    /// Each run of one or more characters that are invalid in file names becomes one underscore, so
    /// "a&lt;&gt;b" gives "a_b"; escaping keeps characters such as the backslash literal inside the
    /// regex character class.
    /// </summary>
    public static string SanitizeStringForFileName(string s)
    {
        string invalidRegStr = Regex.Escape(new string(System.IO.Path.GetInvalidFileNameChars()));
        string replaceRegStr = String.Format(@"[{0}]+", invalidRegStr);

        return Regex.Replace(s, replaceRegStr, "_");
    }

    /// <summary>
    /// Offers the native report format and Excel, saving through the report itself or through
    /// OpenXmlExporter; returns true only when the user confirmed the dialog and no exception was
    /// thrown, showing any error in a message box instead of rethrowing.
    /// </summary>
    public static bool UISave(MTReport report)
    {
        // The title is sanitized before it is offered as the default file name, since it may hold
        // characters a file name cannot.
        SaveFileDialog saveDialog = new SaveFileDialog()
        {
            AutoUpgradeEnabled = true,
            FileName = SanitizeStringForFileName(report.Title),
            DefaultExt = LORRIRIA.FileFormat.VelleNixFileFormat.Extension,
            Filter = LORRIRIA.FileFormat.VelleNixFileFormat.Filter + "|" + LORRIRIA.Properties.Resources.ExcelFiles + "|*.xlsx",
            ValidateNames = true
        };

        saveDialog.Title = LORRIRIA.Properties.Resources.SaveToFile;

        var result = saveDialog.ShowDialog();
        bool success = true;

        if (result == DialogResult.OK)
        {
            // The previous override cursor, possibly null, is kept so the finally block restores
            // it whether the save succeeds or fails.
            var oldCursor = Mouse.OverrideCursor;
            try
            {
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                MainWindow.WriteStatus(string.Format(LORRIRIA.Properties.Resources.SavingFormat, report.Title));

                // FilterIndex is one-based and follows the filter order: case 2 is the Excel entry
                // appended after the native filter, case 1 the native format.
                switch (saveDialog.FilterIndex)
                {
                    case 2:
					{
						LORRIRIA.Exporters.OpenXmlExporter openXmlExporter = new LORRIRIA.Exporters.OpenXmlExporter(report);
						openXmlExporter.Save(saveDialog.FileName);
					}
					break;
                    case 1:
						report.Save(saveDialog.FileName);
                        break;
                }

                // These lines run only when the save did not throw, so a failed save leaves no
                // status line or audit entry.
                MainWindow.WriteStatus(string.Format(LORRIRIA.Properties.Resources.SuccessfullySavedFormat, report.Title));
                Secure.WriteToAuditTrail(string.Format(LORRIRIA.Properties.AuditTrailRes.SavedReportToFileFormat, report.Title, saveDialog.FileName));
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.ErrorOccurredWhileSavingFormat, ExtensionMethods.GetInnerMessage(ex)), LORRIRIA.Properties.Resources.UnableToSave, MessageBoxButton.OK, MessageBoxImage.Error);
                success = false;
            }
            finally
            {
                Mouse.OverrideCursor = oldCursor;
            }
        }

        return result == DialogResult.OK && success;
    }

    /// <summary>
    /// Collections can only be saved in the native format; unlike the report overload there is no
    /// catch, so a failure in Save propagates to the caller after the cursor is restored, and the
    /// result is true whenever the dialog was confirmed.
    /// </summary>
    public static bool UISave(MTReportCollection collection)
    {
        SaveFileDialog saveDialog = new SaveFileDialog()
        {
            FileName = collection.Name,
            DefaultExt = LORRIRIA.FileFormat.VelleNixFileFormat.Extension,
            Filter = LORRIRIA.FileFormat.VelleNixFileFormat.Filter,
            ValidateNames = true
        };

        var result = saveDialog.ShowDialog();
        if (result == DialogResult.OK)
        {
            var oldCursor = Mouse.OverrideCursor;
            try
            {
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                MainWindow.WriteStatus(string.Format(LORRIRIA.Properties.Resources.SavingFormat, collection.Name));
                collection.Save(saveDialog.FileName);
                MainWindow.WriteStatus(string.Format(LORRIRIA.Properties.Resources.SuccessfullySavedFormat, collection.Name));
                Secure.WriteToAuditTrail(String.Format(LORRIRIA.Properties.AuditTrailRes.SavedReportToFileFormat, collection.Name, saveDialog.FileName));
            }
            finally
            {
                Mouse.OverrideCursor = oldCursor;
            }
        }
        return result == DialogResult.OK;
    }

    /// <summary>
    /// Returns true without saving when the report is unmodified and was never saved; a report with
    /// a positive database key not last saved to a collection is saved in place; anything else asks
    /// for a folder, and cancelling that prompt returns false.
    /// </summary>
    public static bool UISaveToDatabase(MTReport report, Window owner)
    {
        if (report.Modified == false && report.LastSaveDestination == SaveDestination.None)
        {
            return true;
        }
        else if (report.DatabaseKey > 0 && report.LastSaveDestination != SaveDestination.Collection)
        {
            //Report was opened from the Database
            report.Save(SaveDestination.Database);

            Secure.WriteToAuditTrail(String.Format(LORRIRIA.Properties.AuditTrailRes.SavedReportToDBFormat, report.Title));
            return true;
        }
        else
        {
            //Prompt the user for Save Location
            var folderDialog = new TreeViewSelectWindow(false, true);
            // The arguments match PromptReportFolder's, excluding datasets and including reports;
            // deleted items are not selectable.
            folderDialog.AllowDeletedItemsSelection = false;
            folderDialog.Title = LORRIRIA.Properties.Resources.SelectFolder;
            folderDialog.Owner = owner;

            if (folderDialog.ShowDialog() == true)
            {
                RPTDirectoryViewModel viewModel = folderDialog.SelectedDirectory as RPTDirectoryViewModel;
                // A selection that is not a report directory falls back to the report root.
                RPTDirectory directory = viewModel != null ? viewModel.Directory : DatabaseManager.RPTRoot;
                // A report from a collection holds its place there as its key: it is added as new.
                if (report.LastSaveDestination == SaveDestination.Collection)
                {
                    report.DatabaseKey = 0;
                }
                report.Save(SaveDestination.Database, directory);

                Secure.WriteToAuditTrail(String.Format(LORRIRIA.Properties.AuditTrailRes.SavedReportToDBFormat, report.Title));
                return true;
            }
        }

        return false;
    }

    #region Recycle Bin Methods

    /// <summary>
    /// A dataset is held back when any open report's child datasets carry its ID as their database
    /// key, or when stored reports reference it and the user does not answer Yes. If even one
    /// dataset is in use, the in-use list is shown and nothing is deleted or moved, not even
    /// confirmed ones. Otherwise the delete flag chooses between permanent deletion after a final
    /// confirmation and a move to the recycle dataset directory.
    /// </summary>
    public static void ConfirmDatasetDelete(IEnumerable<Dataset> toDelete, bool delete = false)
    {
        List<Dataset> deletedDatasets = new List<Dataset>();
        List<String> notDeletedDatasets = new List<string>();
        foreach (var ds in toDelete)
        {
            //Check if its in use
            if (MainWindow.OpenReports.Any(rpt => rpt.Children.Datasets.Select(d => ((VelleNix.IHaveDatabaseKey)d).DatabaseKey).Contains(ds.DatasetID)))
            {
                notDeletedDatasets.Add(ds.GetFullString());
                continue;
            }

            //Check to see if its referenced, and inform the user
            Report[] references = DatabaseManager.GetReferencedReports(ds).ToArray();
            // Each referenced dataset gets its own Yes/No prompt listing the report titles one per
            // line, with the device ID as caption.
            if (references.Length > 0)
            {
                string names = string.Empty;
                foreach (Report check in references)
                {
                    names += check.Title + "\n";
                }
                MessageBoxResult res = System.Windows.MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.ConfirmRemoveDatasetFromReportsFormat, ds.GetFullString(), names), ds.User_DeviceID, MessageBoxButton.YesNo);
                if (res != MessageBoxResult.Yes)
                {
                    continue;
                }
            }

            deletedDatasets.Add(ds);
        }

        //Notify the user if Datasets are not deleted

        if (notDeletedDatasets.Count > 0)
        {
            // The list is non-empty here, so Aggregate has a first element to seed it and joins
            // the names with newlines.
            System.Windows.MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.DatasetsInUseFormat, notDeletedDatasets.Aggregate((t, u) => t + "\n" + u)), LORRIRIA.Properties.Resources.CannotDeleteSelectedDatasets);
            return;
        }

        //Delete or Move Datasets
        if (deletedDatasets.Count > 0)
        {
            if (delete)
            {
                if (System.Windows.MessageBox.Show(LORRIRIA.Properties.Resources.ConfirmPermDeleteDatasets, LORRIRIA.Properties.Resources.AreYouSure, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    return; //user says no

                foreach (Dataset ds in deletedDatasets)//no need for transaction, doesn't modify parent
                {
                    DatabaseManager.DeleteDataset(ds);
                }
            }
            else
            {
                foreach (Dataset ds in deletedDatasets)//no need for transaction, doesn't modify parent
                {
                    DatabaseManager.MoveDataset(ds, DatabaseManager.RecycleDSDirectory);
                }
            }
        }
    }

    /// <summary>
    /// Unlike the dataset version, each open report, matched by database key against ReportID, gets
    /// its own message and is skipped while the others still proceed; nothing is prompted when none
    /// remain.
    /// </summary>
    public static void ConfirmReportDelete(IEnumerable<Report> toDelete, bool delete = false)
    {
        List<Report> toReallyDelete = new List<Report>();

        foreach (Report report in toDelete)
        {
            if (MainWindow.OpenReports.Count(r => r.DatabaseKey == report.ReportID) > 0)
            {
                System.Windows.MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.ReportCannotBeDeletedWhileOpenFormat, report.Title));
            }
            else
            {
                toReallyDelete.Add(report);
            }
        }

        if (toReallyDelete.Count > 0)
        {
            if (delete)
            {
                if (System.Windows.MessageBox.Show(LORRIRIA.Properties.Resources.ConfirmPermDeleteReports, LORRIRIA.Properties.Resources.AreYouSure, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    return; //user says no

                foreach (Report report in toReallyDelete)//no need for transaction, doesn't modify parent
                {
                    DatabaseManager.DeleteReport(report);
                }
            }
            else
            {
                foreach (Report report in toReallyDelete)//no need for transaction, doesn't modify parent
                {
                    DatabaseManager.MoveReport(report, DatabaseManager.RecycleRPTDirectory);
                }
            }
        }
    }

    #endregion

    #region Report Methods

    /// <summary>
    /// Returns false only when the user cancels or the save throws; answering No, or an unmodified
    /// report, returns true without saving. The report is purged from the temp cache whenever true
    /// is returned, so a cancelled or failed close keeps its cached copy.
    /// </summary>
    public static bool PromptSaveReport(MTReport report)
    {
        bool ret = true;
        if (report.Modified)
        {
            MessageBoxResult result = System.Windows.MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.PromptSaveReportFormat, report.Title), LORRIRIA.Properties.Resources.UnsavedChanges, MessageBoxButton.YesNoCancel);
            switch (result)
            {
                case MessageBoxResult.Cancel:
                    ret = false;
                    break;
                case MessageBoxResult.Yes:
                    try
                    {
                        report.Save();
                        // The audit entry follows the destination Save actually used; any
                        // destination other than database or file is not logged.
                        switch (report.LastSaveDestination)
                        {
                            case SaveDestination.Database:
                                Secure.WriteToAuditTrail(String.Format(LORRIRIA.Properties.AuditTrailRes.SavedReportToDBFormat, report.Title));
                                break;
                            case SaveDestination.File:
                                Secure.WriteToAuditTrail(String.Format(LORRIRIA.Properties.AuditTrailRes.SavedReportToFileFormat, report.Title, report.LastSaveLocation));
                                break;
                            default:
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.ErrorOccurredWhileSavingFormat, ExtensionMethods.GetInnerMessage(ex)), LORRIRIA.Properties.Resources.UnableToSave, MessageBoxButton.OK, MessageBoxImage.Error);
                        ret = false;
                    }
                    break;
                default:
                    break;
            }
        }

        //Remove the report from the Temp Cache Folder
        if (ret == true)
            ExtensionMethods.PurgeFromCache(report);

        return ret;
    }

    #endregion

    #region Directory Prompt Methods

    /// <summary>
    /// Both wrappers pick which items the shared tree picker lists: datasets here, reports in
    /// PromptReportFolder.
    /// </summary>
    public static bool PromptDatasetFolder(ViewService view, out string location)
    {
        bool includeDataset = true, includeReport = false;
        return PromptDatabaseFolder(includeDataset, includeReport, view, out location);
    }

    public static bool PromptReportFolder(ViewService view, out string location)
    {
        bool includeDataset = false, includeReport = true;
        return PromptDatabaseFolder(includeDataset, includeReport, view, out location);
    }

    /// <summary>
    /// Gives true and the selected directory's full path only when the dialog returns true and the
    /// selection is a database directory; a null or false result, or another selection type, leaves
    /// location empty and returns false.
    /// </summary>
    private static bool PromptDatabaseFolder(bool includeDataset, bool includeReport, ViewService view, out string location)
    {
        TreeViewSelectWindow treeView = new TreeViewSelectWindow(includeDataset, includeReport);
        treeView.AllowDeletedItemsSelection = false;
        if (view.ShowDialog(treeView) == true)
        {
            if (treeView.SelectedDirectory is DBDirectoryViewModel)
            {
                location = DatabaseExtensions.GetFullDirectoryPath((treeView.SelectedDirectory as DBDirectoryViewModel).Directory);
                return true;
            }
        }
        location = string.Empty;
        return false;
    }

    #endregion
}
