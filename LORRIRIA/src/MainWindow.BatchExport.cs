using System;
using System.Windows;

namespace LORRIRIA
{
    public partial class MainWindow
    {
        /// <summary>
        /// The batch export's workbook could not be written because another program holds the file;
        /// the user is told on the UI thread, with the file path on its own first line.
        /// </summary>
        private void ExcelExporter_FileLocked(object sender, FileLockedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                MessageBox.Show(String.Format("{0}{2}{1}", e.FilePath, String.Format(Properties.Resources.UnableToExportToExcelFormat, e.Error.Message), Environment.NewLine),
                    Properties.Resources.UnableToExport));
        }
    }
}
