using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ObdaLio;
using VelleNix;

namespace LORRIRIA
{
    /// <summary>
    /// Imports log files dropped from Explorer, then lists each file with how its import went.
    /// </summary>
    public class ImportResultsDialog : IconlessWindow
    {
        public ImportResultsDialog(IEnumerable<ImportResult> results)
        {
            Title = Commands.Application_ImportFiles;
            Width = 500;
            Height = 300;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var grid = new DataGrid
            {
                AutoGenerateColumns = false,
                IsReadOnly = true,
                HeadersVisibility = DataGridHeadersVisibility.None,
                ItemsSource = results.ToList()
            };
            grid.Columns.Add(new DataGridTextColumn { Binding = new Binding("FileName") });
            grid.Columns.Add(new DataGridTextColumn { Binding = new Binding("Status"), Width = new DataGridLength(1, DataGridLengthUnitType.Star) });

            var okButton = new Button { Content = "OK", IsDefault = true, IsCancel = true, MinWidth = 75, Margin = new Thickness(0, 8, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
            okButton.Click += (sender, e) => Close();

            var panel = new DockPanel { Margin = new Thickness(8) };
            DockPanel.SetDock(okButton, Dock.Bottom);
            panel.Children.Add(okButton);
            panel.Children.Add(grid);
            Content = panel;
        }

        /// <summary>
        /// Imports the files, and the .mef files directly in the folders, on a background worker.
        /// Progress goes to progressChanged as a percentage of the files done; completed runs once
        /// all are done, before the results are shown.
        /// </summary>
        public static void Import(Window owner, IEnumerable<string> files, IEnumerable<string> folders, string destinationFolderPath, ProgressChangedEventHandler progressChanged, EventHandler completed)
        {
            BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true };

            worker.DoWork += (sender, e) =>
            {
                List<string> paths = files.ToList();
                foreach (string folder in folders)
                {
                    paths.AddRange(System.IO.Directory.GetFiles(folder).Where(a => Path.GetExtension(a).ToLower() == ".mef"));
                }

                List<ImportResult> results = new List<ImportResult>();
                for (int i = 0; i < paths.Count; i++)
                {
                    ImportResult result = new ImportResult(paths[i], string.Empty);
                    try
                    {
                        // The file library gives a log's data only as rows of text, with no device or
                        // reading rate to build a dataset from, so no log can be saved to the database.
                        foreach (LogFile log in VelleNixFile.GetLogFiles(paths[i]))
                        {
                            using (VelleNixFile mtFile = new VelleNixFile(paths[i], log.DeviceInfo.SerialNumber))
                            {
                                mtFile.TryGetData();
                            }
                        }

                        result.Status = LORRIRIA.Properties.Resources.UnableToOpenFile;
                    }
                    catch (Exception ex)
                    {
                        result.Status = string.Format(LORRIRIA.Properties.Resources.ErrorImportingDatasetFormat, ex.GetInnerMessage());
                    }

                    results.Add(result);
                    worker.ReportProgress((i + 1) * 100 / paths.Count);
                }

                e.Result = results;
            };

            worker.ProgressChanged += progressChanged;

            worker.RunWorkerCompleted += (sender, e) =>
            {
                completed(sender, EventArgs.Empty);

                if (e.Error != null)
                {
                    MessageBox.Show(e.Error.Message);
                }
                else
                {
                    new ImportResultsDialog((List<ImportResult>)e.Result) { Owner = owner }.ShowDialog();
                }
            };

            worker.RunWorkerAsync();
        }
    }
}
