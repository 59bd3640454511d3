/*
 * Pairs save, delete and folder-choice actions in the UI with the dialogs, status messages and
 * audit entries they need. A report is saved either to a file picked in a save dialog, where the
 * dialog's filter selects the format, or to the database, where a folder is asked for only when
 * the report has no usable key. The delete helpers first set aside items still used by open
 * reports. They then move the rest to a recycle directory or, after a second confirmation, delete
 * them for good. PromptSaveReport reuses UISave for reports never saved before, and both folder
 * prompts share one private helper that shows a tree-select window through a ViewService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using DialogResult = System.Windows.Forms.DialogResult;

using ActiproSoftware.Windows.Controls;
using ObdaLio;
using MTDB=LORRIRIA.Database;
using LORRIRIA.DirectoryClasses;
using LORRIRIA.Exporters;
using LORRIRIA.FileFormat;
using LORRIRIA.Reports;
using LORRIRIA.Security;
using System.IO;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace LORRIRIA.Helper_Classes
{
    /// <summary>
    /// Collection of helper methods for pairing UI elements with their responses.
    /// </summary>
    internal static class UIResponseHelpers
    {
        public static string SanitizeStringForFileName(string a)
        {
            // The resource pattern is formatted with the escaped set of characters the OS forbids
            // in file names, and every match in the input becomes a hyphen, so a report title can
            // seed the dialog's FileName.
            var r = new Regex(string.Format(LORRIRIA.Properties.Resources.SanitizerRegexString, Regex.Escape(new string(Path.GetInvalidFileNameChars()))));
            return r.Replace(a, "-");
        }
        /// <summary>
        /// Returns true only when the user confirmed the dialog and the chosen exporter finished.
        /// Cancelling returns false without touching the report, and an export error is shown in a
        /// message box instead of being thrown.
        /// </summary>
        public static bool UISave(MTReport a)
        {
            SaveFileDialog s = new SaveFileDialog()
            {
                AutoUpgradeEnabled = true,
                FileName = SanitizeStringForFileName(a.Title),
                DefaultExt = VelleNixFileFormat.Extension,
                Filter = VelleNixFileFormat.Filter + "|" + LORRIRIA.Properties.Resources.OpenXMLFilter + "|*.xlsx|" + LORRIRIA.Properties.Resources.ExcelFiles + "|*.xlsx|" + LORRIRIA.Properties.Resources.CSVFiles + "|*.csv",
                ValidateNames = true
            };
            s.Title = LORRIRIA.Properties.Resources.SaveToFile;
            DialogResult dr = s.ShowDialog();
            bool success = true;
            if (dr == DialogResult.OK)
            {
                // The current override is kept and restored in finally, so the wait cursor clears
                // even when an exporter throws.
                Cursor orig = Mouse.OverrideCursor;
                try
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    MainWindow.WriteStatus(string.Format(LORRIRIA.Properties.Resources.SavingFormat, a.Title));
                    // FilterIndex is 1-based and follows the order of the Filter pairs: 1 is the
                    // native format, 2 OpenXML, 3 Excel with the configured row limit per
                    // worksheet, and 4 CSV.
                    switch (s.FilterIndex)
                    {
                        case 1://SSMT format
                            a.Save(s.FileName);
                            break;
                        case 2://OpenXML format
                            new OpenXmlExporter(a).Save(s.FileName);
                            break;
                        case 3://Excel format
                            new ExcelExporter(a) { MaxRowsPerWorksheet = LORRIRIA.Properties.Settings.Default.MaxRowsPerWorksheet }.Save(s.FileName);
                            break;
                        case 4://CSV format
                            new CsvExporter(a).Save(s.FileName);
                            break;
                    }
                    MainWindow.WriteStatus(string.Format(LORRIRIA.Properties.Resources.SuccessfullySavedFormat, a.Title));

                    // The audit entry is reached only after the save succeeded, because an
                    // exception jumps straight to the catch.
                    Secure.WriteToAuditTrail(string.Format(LORRIRIA.Properties.AuditTrailRes.SavedReportToFileFormat, a.Title, s.FileName));
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.ErrorOccurredWhileSavingFormat, ex.GetInnerMessage()), LORRIRIA.Properties.Resources.UnableToSave, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);

                    success = false;
                }
                finally
                {
                    Mouse.OverrideCursor = orig;
                }
            }

            return (dr == DialogResult.OK && success);
        }

        /// <summary>
        /// Collection saves offer only the native format. Exceptions from Save are not caught here,
        /// so they reach the caller after the cursor is restored.
        /// </summary>
        public static bool UISave(MTReportCollection a)
        {
            SaveFileDialog s = new SaveFileDialog()
            {
                FileName = a.Name,
                DefaultExt = VelleNixFileFormat.Extension,
                Filter = VelleNixFileFormat.Filter,
                ValidateNames = true
            };
            DialogResult dr = s.ShowDialog();
            if (dr == DialogResult.OK)
            {
                Cursor orig = Mouse.OverrideCursor;
                try
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    MainWindow.WriteStatus(string.Format(LORRIRIA.Properties.Resources.SavingFormat, a.Name));
                    a.Save(s.FileName);
                    MainWindow.WriteStatus(string.Format(LORRIRIA.Properties.Resources.SuccessfullySavedFormat, a.Name));

                    Secure.WriteToAuditTrail(string.Format(LORRIRIA.Properties.AuditTrailRes.SavedReportToFileFormat, a.Name, s.FileName));
                }
                finally
                {
                    Mouse.OverrideCursor = orig;
                }
            }

            // True whenever the dialog was confirmed, since reaching this line means Save did not
            // throw.
            return (dr == DialogResult.OK);
        }

        /// <summary>
        /// Takes one of three paths: nothing to do, overwrite the existing database row, or ask for
        /// a folder and insert. It returns false only when the folder dialog is cancelled.
        /// </summary>
        public static bool UISaveToDatabase(MTReport a, Window owner)
        {
            
            // Example: an unmodified report last saved to the database returns true at once, with
            // no write and no audit entry.
            if (!a.Modified && a.LastSaveDestination == SaveDestination.Database)//already saved, no changes
                return true;
            else if (a.DatabaseKey > 0 && a.LastSaveDestination != SaveDestination.Collection)
            {
                // A positive key that did not come from a collection names an existing row, so the
                // report is saved in place without asking for a folder.
                a.Save(SaveDestination.Database);
                Secure.WriteToAuditTrail(string.Format(LORRIRIA.Properties.AuditTrailRes.SavedReportToDBFormat, a.Title));
                return true;
            }
            else//save new report - prompt folder location
            {
                TreeViewSelectWindow w = new TreeViewSelectWindow(false, true);
                w.AllowDeletedItemsSelection = false;
                w.Title = LORRIRIA.Properties.Resources.SelectFolder;
                w.Owner = owner;
                if (w.ShowDialog() == true)
                {
                    RPTDirectoryViewModel vm = w.SelectedDirectory as RPTDirectoryViewModel;
                    // Any selection that is not a report directory, including no selection, falls
                    // back to the report root.
                    MTDB.RPTDirectory di = vm != null ? vm.Directory : DatabaseManager.RPTRoot;

                    // A report from a collection holds its place there as its key: it is added as new.
                    if (a.LastSaveDestination == SaveDestination.Collection)
                        a.DatabaseKey = 0;
                    a.Save(SaveDestination.Database, di);
                    Secure.WriteToAuditTrail(string.Format(LORRIRIA.Properties.AuditTrailRes.SavedReportToDBFormat, a.Title));
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Datasets in use make the whole call stop. If any selected set belongs to an open report,
        /// nothing is deleted, not even sets the user already agreed to remove from saved reports.
        /// </summary>
        public static void ConfirmDatasetDelete(IEnumerable<MTDB.Dataset> datasets, bool perm = false)
        {
            List<MTDB.Dataset> delete = new List<MTDB.Dataset>();
            List<string> unableToDelete = new List<string>();
            foreach (var set in datasets)
            {
                // The child dataset keys of each open report are compared with this set's ID, so a
                // set shown in any open report is blocked.
                if (MainWindow.OpenReports.Any(u => u.Children.Datasets.Select(v => v.DatabaseKey).Contains(set.DatasetID)))
                {
                    unableToDelete.Add(set.GetFullString());
                    continue;
                }
                // Saved reports that use the set are listed by title, one per line, and the set is
                // queued only on Yes. Any other answer skips just this set.
                MTDB.Report[] referenced = DatabaseManager.GetReferencedReports(set).ToArray();
                if (referenced.Length > 0)
                {
                    string refstr = string.Empty;
                    foreach (var r in referenced)
                        refstr += r.Title + "\r\n";

                    var answer = MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.ConfirmRemoveDatasetFromReportsFormat, set.GetFullString(), refstr), set.User_DeviceID, MessageBoxButton.YesNo);
                    if (answer != MessageBoxResult.Yes)
                        continue;
                }
                delete.Add(set);
            }
            if (unableToDelete.Count > 0)
            {
                // Aggregate needs a non-empty list, which the Count check above guarantees.
                MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.DatasetsInUseFormat, unableToDelete.Aggregate((u, v) => u + "\r\n" + v)), LORRIRIA.Properties.Resources.CannotDeleteSelectedDatasets);
                return;
            }

            if (delete.Count > 0)
            {
                // Permanent deletion asks one extra confirmation for the whole batch. Otherwise
                // every queued set is moved to the dataset recycle directory.
                if (perm)
                {
                    if (MessageBox.Show(LORRIRIA.Properties.Resources.ConfirmPermDeleteDatasets, LORRIRIA.Properties.Resources.AreYouSure, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        return;
                    foreach (MTDB.Dataset set in delete)
                        DatabaseManager.DeleteDataset(set);
                }
                else
                {
                    foreach (MTDB.Dataset set in delete)
                        DatabaseManager.MoveDataset(set, DatabaseManager.RecycleDSDirectory);
                }
            }
        }

        /// <summary>
        /// Unlike the dataset version, an open report only skips itself and shows its own message.
        /// The remaining reports are still deleted or recycled.
        /// </summary>
        public static void ConfirmReportDelete(IEnumerable<MTDB.Report> reports, bool perm = false)
        {
            List<MTDB.Report> delete = new List<MTDB.Report>();
            foreach (var report in reports)
            {
                if (MainWindow.OpenReports.Count(u => u.DatabaseKey == report.ReportID) > 0)
                {
                    MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.ReportCannotBeDeletedWhileOpenFormat, report.Title));
                    continue;
                }
                delete.Add(report);
            }
            if (delete.Count > 0)
            {
                if (perm)
                {
                    if (MessageBox.Show(LORRIRIA.Properties.Resources.ConfirmPermDeleteReports, LORRIRIA.Properties.Resources.AreYouSure, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        return;
                    foreach (MTDB.Report report in delete)
                        DatabaseManager.DeleteReport(report);
                }
                else
                {
                    foreach (MTDB.Report report in delete)
                        DatabaseManager.MoveReport(report, DatabaseManager.RecycleRPTDirectory);
                }
            }

        }

        /// <summary>
        /// Returns true when the report was saved or its changes were discarded with No, and in
        /// both cases purges it from the cache. Cancel or a failed save returns false and leaves it
        /// cached. An unmodified report returns true at once and is purged.
        /// </summary>
        public static bool PromptSaveReport(MTReport r)
        {
            bool save = true;
            if (r.Modified)
            {
                MessageBoxResult mbr = MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.PromptSaveReportFormat, r.Title), LORRIRIA.Properties.Resources.UnsavedChanges, MessageBoxButton.YesNoCancel);
                switch (mbr)
                {
                    case MessageBoxResult.Yes:
                        // A report with no earlier destination has nowhere to be saved again, so
                        // the file dialog is shown and its result decides the outcome.
                        if (r.LastSaveDestination == SaveDestination.None)
                        {
                            save = UISave(r);
                            break;
                        }
                        try
                        {
                            // Saves to the last destination. Only the database and file
                            // destinations add an audit entry, and the file case records the last
                            // location.
                            r.Save();

                            switch (r.LastSaveDestination)
                            {
                                case SaveDestination.Database:
                                    Secure.WriteToAuditTrail(string.Format(LORRIRIA.Properties.AuditTrailRes.SavedReportToDBFormat, r.Title));
                                    break;
                                case SaveDestination.File:
                                    Secure.WriteToAuditTrail(string.Format(LORRIRIA.Properties.AuditTrailRes.SavedReportToFileFormat, r.Title, r.LastSaveLocation));
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.ErrorOccurredWhileSavingFormat, ex.GetInnerMessage()), LORRIRIA.Properties.Resources.UnableToSave, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);

                            save = false;
                        }
                        break;
                    case MessageBoxResult.Cancel:
                        save = false;
                        break;
                }
            }

            if (save)
                r.PurgeFromCache();

            return save;
        }

        public static bool PromptDatasetFolder(ViewService svc, out string path)
        {
            return PromptDatabaseFolder(true, false, svc, out path);
        }

        public static bool PromptReportFolder(ViewService svc, out string path)
        {
            return PromptDatabaseFolder(false, true, svc, out path);
        }

        /// <summary>
        /// Shows the tree window through the view service, which makes the service's parent its
        /// owner. Only a DB directory selection gives true with that directory's full path.
        /// Cancelling or picking anything else gives false with an empty path, so path is assigned
        /// on both exits.
        /// </summary>
        private static bool PromptDatabaseFolder(bool showDatasets, bool showReports, ViewService svc, out string path)
        {
            TreeViewSelectWindow w = new TreeViewSelectWindow(showDatasets, showReports);
            w.AllowDeletedItemsSelection = false;
            if (svc.ShowDialog(w) == true)
            {
                if (w.SelectedDirectory is DBDirectoryViewModel)
                {
                    string f = (w.SelectedDirectory as DBDirectoryViewModel).Directory.GetFullDirectoryPath();

                    path = f;
                    return true;
                }
            }

            path = string.Empty;
            return false;
        }
    }
}
