using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using ObdaLio;
using VelleNix;

namespace LORRIRIA
{
    /// <summary>
    /// Shows a log's memory as rows of text cells, a column for each cell position.
    /// </summary>
    public partial class CustomDetailedMemoryDialog : IconlessWindow
    {
        public CustomDetailedMemoryDialog(IObservableList<IObservableList<string>> memDmp)
        {
            InitializeComponent();

            int columnCount = memDmp.Count == 0 ? 0 : memDmp.Max(row => row.Count);
            for (int i = 0; i < columnCount; i++)
            {
                memoryGrid.Columns.Add(new DataGridTextColumn { Binding = new Binding("[" + i + "]") });
            }
            memoryGrid.ItemsSource = memDmp;
        }

        /// <summary>
        /// The rows shown for a log whose data could not be read: what the log tells of its device.
        /// Data is null when there is no log.
        /// </summary>
        public static AnnotatedLog AnnotateData(LogFile logFile)
        {
            if (logFile == null)
                return new AnnotatedLog(null);

            string serialNumber = logFile.DeviceInfo.SerialNumber;
            var rows = new List<string[]> { new[] { "Serial Number", serialNumber } };
            return new AnnotatedLog(new LogFileReport(rows, new LogImportReport(serialNumber)));
        }

        public sealed class AnnotatedLog
        {
            public AnnotatedLog(LogFileReport data)
            {
                Data = data;
            }

            public LogFileReport Data { get; }
        }
    }
}
