/*
 * Writes a report into a spreadsheet-style workbook, leaving every cell, selection, formatting and
 * chart operation to derived exporters. ExportInternal sends statistics reports to
 * ExportStatistics and passes any other report to ExportGrid as an MTGrid. The statistics layout
 * stacks a bold header block, a dataset table and a statistics table down one worksheet, and a
 * running row counter moves from each section to the next. Most formatting methods act on the
 * current selection, so each such call must come after a SelectCellRange or SelectRow. Helpers
 * build valid sheet names and write long single-column data in blocks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using ActiproSoftware.Windows;
using ActiproSoftware.Windows.Controls.DataGrid;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Reports.Statistics;
using LORRIRIA.Security;
using Color = System.Windows.Media.Color;
using WPFLocalizeExtension.Engine;
using ActiproSoftware.Windows.Media;
using System.Drawing;

namespace LORRIRIA.Exporters {
    public abstract partial class DataExporter {
        protected enum CellHorizontalAlignment {
            Auto,
            Left,
            Center,
            Right
        }
        /// <summary>
        /// Bold and Italic are single bits, so they can be combined with the bitwise OR operator.
        /// </summary>
        [Flags]
        protected enum FontStyles {
            None = 0,
            Bold = 1 << 0,
            Italic = 1 << 1,
            Underline = 3,
        }
        /// <summary>
        /// These reserve the leading columns and the rows above the data that the exporter writes
        /// itself.
        /// </summary>
        protected const int PREDEFINED_COLUMNS = 2;
        protected const int PREDEFINED_ROWS = 7;

        private readonly MTReport report;
        private bool graphGenerated = false;
        private bool croppedToSelection = false;

        /// <summary>
        /// 2^20 = 1,048,576 rows, the worksheet row limit in Excel, minus the 7 predefined rows
        /// gives 1,048,569 data rows by default.
        /// </summary>
        int maxRowsPerWorksheet = (int)(Math.Pow(2, 20) - PREDEFINED_ROWS);

        public DataExporter(MTReport report) {
            this.report = report;
        }

        protected MTReport Report => report;

        public bool GenerateChart {
            get => graphGenerated;
            set => graphGenerated = value;
        }

        public bool CropToSelected {
            get => croppedToSelection;
            set => croppedToSelection = value;
        }

        public int MaxRowsPerWorksheet {
            get => maxRowsPerWorksheet;
            set => maxRowsPerWorksheet = value;
        }

        #region Overridables to be implemented by derived types
        public abstract void Save(string filePath);
        public abstract void Export();

        protected abstract void CreateWorkbook(int worksheetCount, Func<string,string> nameSelector);
        protected abstract void SelectWorksheet(int index);
        protected abstract void PopulateCell(int row, int column, object value);
        protected abstract void AnnotateCell(int row, int column, string value);
        /// <summary>
        /// Both tuples are (row, column) pairs: the first is the 1-based top-left cell and the
        /// second is the height and width. For example, (1,1) with (6,1) selects A1:A6.
        /// </summary>
        protected abstract void SelectCellRange(Tuple<int, int> startCell, Tuple<int, int> size);
        protected abstract void InsertRow(int index);
        protected abstract void SelectRow(int rowIndex);
        protected abstract void MergeSelectedCells();
        protected abstract void FormatSelectedCellsAsMarkerRow();
        protected abstract void SetFontStyleSelectedCells(FontStyles style);
        protected abstract void SetHorizontalAlignmentSelectedCells(CellHorizontalAlignment alignment);
        protected abstract void FormatSelectedCells(string numberFormat);
        protected abstract void FormatSelectedCellsAsDataHeaders();
        protected abstract void PopulateSelectedCells(object value);
        /// <summary>
        /// Moves the current selection by the given number of rows and columns. ExportStatistics
        /// uses (0, 1) to move from a label cell to the value cell on its right.
        /// </summary>
        protected abstract void ShiftSelection(int verticalOffset, int horizontalOffset);
        protected abstract void AutofitAllColumns();
        protected abstract void FreezeDescriptionRows();
        protected abstract void CreateChart(string name);
        protected abstract void AssignSelectedCellsToStandardChartSource(MTGrid grid, int channelCount, int rowCount, int predefinedColums);
        protected abstract void SelectChart();

        #endregion

        #region Methods common to all derived types
        protected void ExportInternal() {
            if (Report.Type == ReportType.Statistics) {
                ExportStatistics(Report as MTStatisticsView, MaxRowsPerWorksheet);
            }
            else {
                MTGrid gridToPrintOut = Report as MTGrid;
                if (gridToPrintOut == null) {

                    // The setting is switched only around the MTGrid constructor, so the new grid
                    // asks for no title of its own, and then restored so the user's choice is
                    // unchanged.
                    var previousNamingMethodSetting = Properties.Settings.Default.GraphTitleNamingMethod;
                    Properties.Settings.Default.GraphTitleNamingMethod = (int)GraphNamingMethod.None;
                    gridToPrintOut = new MTGrid(Report) { Title = Report.Title };
                    Properties.Settings.Default.GraphTitleNamingMethod = previousNamingMethodSetting;
                }
                ExportGrid(gridToPrintOut, GenerateChart, CropToSelected, MaxRowsPerWorksheet);
            }
        }

        /// <summary>
        /// The row counter always points at the next row to write. The header block has six rows,
        /// or eight when Secure.IsEnabled adds the creator and modifier rows. A single blank row
        /// separates each section from the next.
        /// </summary>
        public void ExportStatistics(MTStatisticsView report, int maxRows) {
            // The selector ignores its argument, so the single sheet is named from the report
            // title with no number suffix.
            CreateWorkbook(1, name => CleanSheetName(report.Title, "{0}", string.Empty));
            int row = 1;
            int col = 1;
            int dataCol = 2;
            string dtFormat = Helpers.GetDateTimeFormat();
            // .NET uses "tt" for the AM/PM designator, but Excel number formats need the literal
            // token "AM/PM". The .NET form is still needed to detect date text in PopulateGrid.
            string dtFormatXl = dtFormat.Replace("tt", "AM/PM");
            int datasetCount = report.DatasetSummaries.VisibleCount;

            // Top section
            PopulateCell(row, col, Resources.TitleColon);
            PopulateCell(row, dataCol, report.Title);
            if (Secure.IsEnabled) {
                PopulateCell(++row, col, Resources.CreatedByColon);
                PopulateCell(row, dataCol, report.CreationUser.ToString());
            }
            PopulateCell(++row, col, Resources.CreatedDateColon);
            PopulateCell(row, dataCol, report.CreatedDate);
            FormatDateTimeCell(row, dataCol, dtFormatXl);
            if (Secure.IsEnabled) {
                PopulateCell(++row, col, Resources.LastModifiedByColon);
                PopulateCell(row, dataCol, report.LastModifiedUser.ToString());
            }
            PopulateCell(++row, col, Resources.ModifiedDateColon);
            PopulateCell(row, dataCol, report.ModifiedDate);
            FormatDateTimeCell(row, dataCol, dtFormatXl);
            PopulateCell(++row, col, Resources.StartTimeColon);
            PopulateCell(row, dataCol, report.DatasetSummaries.StartTime);
            FormatDateTimeCell(row, dataCol, dtFormatXl);
            PopulateCell(++row, col, Resources.EndTimeColon);
            PopulateCell(row, dataCol, report.DatasetSummaries.EndTime);
            FormatDateTimeCell(row, dataCol, dtFormatXl);
            PopulateCell(++row, col, Resources.DurationColon);
            var durationConverter = TimesToDurationStringConverter.Instance;
            // The start and end times are passed as a value array to the multi-value converter,
            // with the current localization culture, so the duration text matches the user's
            // language.
            PopulateCell(row, dataCol, durationConverter.Convert(new object[] { report.DatasetSummaries.StartTime, report.DatasetSummaries.EndTime }, typeof(string), null, LocalizeDictionary.Instance.Culture));
            // Selects column A from row 1 down to the last header row, so only the labels are
            // bolded and the values stay plain.
            SelectCellRange(new Tuple<int, int>(1, 1), new Tuple<int, int>(row, 1));
            SetFontStyleSelectedCells(FontStyles.Bold);

            // Leave one blank row
            row += 2;

            // Dataset listing section
            PopulateCell(row, col, Resources.DatasetsColon);
            SelectCellRange(new Tuple<int, int>(row, 1), new Tuple<int, int>(1, 1));
            SetFontStyleSelectedCells(FontStyles.Bold);
            // The post-increment places the dataset count on the label's row and then moves the
            // counter to the row where the dataset table's header goes.
            PopulateCell(row++, dataCol, datasetCount);
            // Moves the bold label selection one column right, onto the count cell, so only the
            // number is left-aligned.
            ShiftSelection(0, 1);
            SetHorizontalAlignmentSelectedCells(CellHorizontalAlignment.Left);
            StatisticsWindow statPopup = report.Content as StatisticsWindow;

            // Populate Dataset Items
            var visibleColumnsInOrder = statPopup.DatasetGrid.Columns.OfType<DataGridTextColumn>().Where(column => column.Visibility == Visibility.Visible).OrderBy(column => column.DisplayIndex).ToArray();
            var visibleRows = statPopup.DatasetGrid.Items.Cast<DatasetSummaryVM>().Where(summary => summary.Visibility == Visibility.Visible).ToArray();
            row = PopulateGrid(row, visibleColumnsInOrder, visibleRows, dtFormat, dtFormatXl);

            // PopulateGrid returns the first row after the table, so this increment leaves one
            // blank row before the statistics label.
            row++;
            // Populate Stats section
            PopulateCell(row, 1, Resources.Statistics);
            SelectCellRange(new Tuple<int, int>(row++, 1), new Tuple<int, int>(1, 1));
            SetFontStyleSelectedCells(FontStyles.Bold);

            // Populate Stat Items
            var statColumnsInOrder = statPopup.StatGrid.Columns.OfType<DataGridBoundColumn>().Where(column => column.Binding != null).OrderBy(column => column.DisplayIndex).ToArray();
            var visibleStatRows = statPopup.StatGrid.Items.Cast<StatisticsGridRow>().Where(statRow => statRow.Visible).ToArray();
            row = PopulateGrid(row, statColumnsInOrder, visibleStatRows, dtFormat, dtFormatXl);
            AutofitAllColumns();
        }

        /// <summary>
        /// Writes a header row at startRowNum, then all values as one block starting on the next
        /// row, and returns the row just past the table. For example, with startRowNum 10 and 3
        /// items, the headers go on row 10, the data on rows 11 to 13, and the method returns 14.
        /// </summary>
        private int PopulateGrid(int startRowNum, IEnumerable<DataGridBoundColumn> columns, IEnumerable<object> dataRows, string dtFormat, string dtFormatXl) {
            int c = 0;
            int rowIndex = 0;
            var row = startRowNum;
            var dataRow = startRowNum + 1;

            var columnsCount = columns.Count();
            var dataRowsCount = dataRows.Count();
            // The values are collected into one two-dimensional array so the whole body is written
            // in one PopulateSelectedCells call instead of one call per cell.
            var dataRowsArray = new object[dataRowsCount, columnsCount];
            var dateTimeColumnIndexes = new List<int>();
            foreach (DataGridBoundColumn column in columns) {
                PopulateCell(row, ++c, column.Header.ToString());
            }

            SelectCellRange(new Tuple<int, int>(row++, 1), new Tuple<int, int>(1, columnsCount));
            SetFontStyleSelectedCells(FontStyles.Bold);
            FormatSelectedCellsAsDataHeaders();

            foreach (object item in dataRows) {
                int colIndex = 0;
                foreach (DataGridBoundColumn column in columns) {
                    var binding = column.Binding as Binding;
                    string path = binding.Path.Path;
                    // The binding's own converter and parameter are applied, so the cell holds the
                    // value the grid shows rather than the raw property.
                    object cellValue = DataBinder.Eval(item, path, binding.Converter, binding.ConverterParameter);
                    var cellText = cellValue.ToString();

                    // A column is treated as a date column if any one of its cells parses with the
                    // display format. Indexes are stored 1-based so they can be used directly as
                    // worksheet columns.
                    if (DateTime.TryParseExact(cellText, dtFormat, null, DateTimeStyles.None, out _)) {
                        if (!dateTimeColumnIndexes.Contains(colIndex + 1)) dateTimeColumnIndexes.Add(colIndex + 1);
                    }
                    // TimeSpan values are stored as their text form, while other values keep their
                    // own type.
                    if (cellValue is TimeSpan) {
                        dataRowsArray[rowIndex, colIndex] = cellText;
                    }
                    else {
                        dataRowsArray[rowIndex, colIndex] = cellValue;
                    }

                    colIndex++;
                }
                rowIndex++;
            }
            SelectCellRange(new Tuple<int, int>(row, 1), new Tuple<int, int>(dataRowsCount, columnsCount));
            PopulateSelectedCells(dataRowsArray);

            // The body block is still selected after the write, so this left-aligns all data
            // cells.
            SetHorizontalAlignmentSelectedCells(CellHorizontalAlignment.Left);

            // The Excel date format is then applied to each detected date column across every data
            // row, including rows whose text did not parse.
            foreach (var dateTimeColumn in dateTimeColumnIndexes) {
                SelectCellRange(new Tuple<int, int>(dataRow, dateTimeColumn), new Tuple<int, int>(dataRowsCount, 1));
                FormatSelectedCells(dtFormatXl);
            }
            return row + dataRowsCount;
        }

        /// <summary>
        /// The cell is formatted as a date and left-aligned, so it lines up with the text labels
        /// around it.
        /// </summary>
        private void FormatDateTimeCell(int row, int column, string format) {
            SelectCellRange(new Tuple<int, int>(row, column), new Tuple<int, int>(1, 1));
            FormatSelectedCells(format);
            SetHorizontalAlignmentSelectedCells(CellHorizontalAlignment.Left);
        }

        /// <summary>
        /// Removes the characters Excel does not allow in sheet names and limits the result to
        /// Excel's 31-character maximum. Only the title is shortened, so the numbered suffix is
        /// kept. For example, with format "{0} ({1})" and num "2", the suffix " (2)" has 4
        /// characters, so a longer title is cut to 27.
        /// </summary>
        private string CleanSheetName(string title, string format, string num) {
            string cleanTitle = title
                    .Replace(@"[", string.Empty)
                    .Replace(@"]", string.Empty)
                    .Replace(@"\", string.Empty)
                    .Replace(@"/", string.Empty)
                    .Replace(@"?", string.Empty)
                    .Replace(@"*", string.Empty)
                    .Replace(@":", string.Empty)
                    .Trim();
            string result = string.Format(format, cleanTitle, num).Trim();

            if (result.Length > 31) {
                var suffix = string.Format(format, string.Empty, num).TrimEnd();
                var maxTitleLength = 31 - suffix.Length;
                var shortTitle = cleanTitle.Substring(0, maxTitleLength);
                result = string.Format(format, shortTitle, num).Trim();
            }
            return result;
        }

        /// <summary>
        /// Copies items into column 0 of data, skipping any whose position is in indexFilter. The
        /// kept items are packed with no gaps: for items a, b, c, d and filter {1}, rows 0 to 2 get
        /// a, c, d.
        /// </summary>
        private void PopulateDataArray(object[,] data, IEnumerable<object> list, IEnumerable<int> indexFilter) {
            int nextRow = 0;
            int i = 0;
            foreach (var row in list) {
                if (!indexFilter.Contains(i++)) {
                    data[nextRow++, 0] = row;
                }
            }
        }

        /// <summary>
        /// Writes a single-column array starting at rowStart in blocks of at most 100,000 rows. For
        /// example, with 250,000 values from row 8, the blocks start at rows 8, 100008 and 200008,
        /// with sizes 100,000, 100,000 and 50,000.
        /// </summary>
        private void PopulateCellsChunkyStyle(int rowStart, int column, object[,] data) {
            int subStart = rowStart;
            int subLength = 0;
            const int XlPlatfomMaxSize = 1000 * 100;
            // data.Length equals the row count here because the array has only one column.
            while ((subStart <= (data.Length + rowStart) - 1)) {
                subLength = Math.Min(((data.Length - subStart) + rowStart), XlPlatfomMaxSize);
                SelectCellRange(new Tuple<int, int>(subStart, column), new Tuple<int, int>(subLength, 1));

                var block = new object[subLength, 1];
                for (int i = 0; i < subLength; i++) {
                    block[i, 0] = data[(subStart - rowStart) + i, 0];
                }

                PopulateSelectedCells(block);
                subStart += subLength;
            }
        }

        /// <summary>
        /// The row is inserted first so the rows below move down. The whole row is then selected,
        /// merged and styled, and the label is written last into column 1 of the merged row.
        /// </summary>
        private void InsertMarkerRow(int row, string label, Color color) {
            InsertRow(row);
            SelectRow(row);
            MergeSelectedCells();
            FormatSelectedCellsAsMarkerRow();
            PopulateCell(row, 1, label);
        }
        #endregion
    }
}
