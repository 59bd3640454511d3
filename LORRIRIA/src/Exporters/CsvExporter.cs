using LORRIRIA.Reports.Grid;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

namespace LORRIRIA.Exporters
{
    /// <summary>
    /// Exports a report to a comma-separated text file: the cells the Open XML exporter fills,
    /// worksheet after worksheet, without their formatting and charts.
    /// </summary>
    public sealed class CsvExporter : DataExporter
    {
        const string SEPARATOR = ",";

        /// <summary>
        /// Name of the temporary file Export opens; {0} takes the current ticks.
        /// </summary>
        const string TEMP_NAME = "{0}.csv";

        List<List<List<object>>> worksheets;
        List<List<object>> currentWorksheet;
        Tuple<int, int> selectionStart;
        Tuple<int, int> selectionSize;

        public CsvExporter(LORRIRIA.Reports.MTReport report) : base(report)
        {
        }

        /// <summary>
        /// Writes the report to a temporary CSV file and opens the file
        /// </summary>
        public override void Export()
        {
            string tempFile = Path.Combine(Path.GetTempPath(), string.Format(TEMP_NAME, DateTime.Now.Ticks));
            Save(tempFile);
            Process.Start(tempFile);
        }

        /// <summary>
        /// Writes the report to a CSV file
        /// </summary>
        /// <param name="filePath">The path to the file</param>
        public override void Save(string filePath)
        {
            worksheets = new List<List<List<object>>>();
            ExportInternal();

            using (var writer = new StreamWriter(filePath, false, Encoding.UTF8))
            {
                foreach (var worksheet in worksheets)
                {
                    int columns = ColumnCount(worksheet);
                    foreach (var row in worksheet)
                    {
                        var fields = new string[columns];
                        for (int i = 0; i < columns; i++)
                        {
                            fields[i] = i < row.Count ? ToField(row[i]) : string.Empty;
                        }
                        writer.WriteLine(string.Join(SEPARATOR, fields));
                    }
                }
            }
        }

        /// <summary>
        /// The text of a cell, in the invariant culture; quoted when it holds the separator, a quote or
        /// a line break, with its quotes doubled.
        /// </summary>
        static string ToField(object value)
        {
            string text;
            if (value is DateTime)
            {
                text = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.FFF", CultureInfo.InvariantCulture);
            }
            else
            {
                text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
            }

            if (text.Contains(SEPARATOR) || text.IndexOfAny(new[] { '"', '\r', '\n' }) >= 0)
            {
                text = "\"" + text.Replace("\"", "\"\"") + "\"";
            }
            return text;
        }

        static int ColumnCount(List<List<object>> worksheet)
        {
            int columns = 0;
            foreach (var row in worksheet)
            {
                columns = Math.Max(columns, row.Count);
            }
            return columns;
        }

        List<object> GetRow(int row)
        {
            while (currentWorksheet.Count < row)
            {
                currentWorksheet.Add(new List<object>());
            }
            return currentWorksheet[row - 1];
        }

        #region DataExporter Implementations
        protected override void CreateWorkbook(int worksheetCount, Func<string, string> nameSelector)
        {
            for (int i = 0; i < worksheetCount; i++)
            {
                worksheets.Add(new List<List<object>>());
            }
            currentWorksheet = worksheets[0];
        }

        protected override void SelectWorksheet(int index)
        {
            currentWorksheet = worksheets[index - 1];
        }

        protected override void PopulateCell(int row, int column, object value)
        {
            var cells = GetRow(row);
            while (cells.Count < column)
            {
                cells.Add(null);
            }
            cells[column - 1] = value;
        }

        protected override void AnnotateCell(int row, int column, string value)
        {
        }

        protected override void SelectCellRange(Tuple<int, int> startCell, Tuple<int, int> size)
        {
            selectionStart = startCell;
            selectionSize = size;
        }

        /// <summary>
        /// Inserts an empty row at the one-based index; the rows from there on move down one.
        /// </summary>
        protected override void InsertRow(int index)
        {
            while (currentWorksheet.Count < index - 1)
            {
                currentWorksheet.Add(new List<object>());
            }
            currentWorksheet.Insert(index - 1, new List<object>());
        }

        protected override void SelectRow(int rowIndex)
        {
            SelectCellRange(new Tuple<int, int>(rowIndex, 1), new Tuple<int, int>(1, ColumnCount(currentWorksheet)));
        }

        protected override void MergeSelectedCells()
        {
        }

        protected override void FormatSelectedCellsAsMarkerRow()
        {
        }

        protected override void FreezeDescriptionRows()
        {
        }

        protected override void SetFontStyleSelectedCells(FontStyles style)
        {
        }

        protected override void FormatSelectedCells(string numberFormat)
        {
        }

        protected override void FormatSelectedCellsAsDataHeaders()
        {
        }

        protected override void SetHorizontalAlignmentSelectedCells(CellHorizontalAlignment alignment)
        {
        }

        protected override void AutofitAllColumns()
        {
        }

        /// <summary>
        /// Fills the selected cells from a two-dimensional array placed at the top left of the
        /// selection, or sets them all to a single value.
        /// </summary>
        protected override void PopulateSelectedCells(object value)
        {
            var values = value as object[,];
            for (int r = 0; r < selectionSize.Item1; r++)
            {
                for (int c = 0; c < selectionSize.Item2; c++)
                {
                    PopulateCell(selectionStart.Item1 + r, selectionStart.Item2 + c, values != null ? values[r, c] : value);
                }
            }
        }

        protected override void ShiftSelection(int verticalOffset, int horizontalOffset)
        {
            selectionStart = new Tuple<int, int>(selectionStart.Item1 + verticalOffset, selectionStart.Item2 + horizontalOffset);
        }

        protected override void CreateChart(string name)
        {
        }

        protected override void AssignSelectedCellsToStandardChartSource(MTGrid grid, int channelCount, int rowCount, int predefinedColums)
        {
        }

        protected override void SelectChart()
        {
        }
        #endregion
    }
}
