/*
 * Builds an Excel workbook through COM interop. Export leaves a visible, interactive Excel window
 * open for the user, while Save works in a hidden instance, writes an .xlsx file and quits Excel.
 * The protected overrides share the fields below: the current worksheet, the current cell
 * selection, which the Select and Shift methods set and the Format and Populate methods act on,
 * and the current chart. The order of calls matters: the application must exist before
 * CreateWorkbook, a selection must exist before any selection method, and CreateChart must come
 * before the chart methods. DisposeCOM releases and clears every field, so the next export starts
 * from a fresh Excel instance.
 */
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Grid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Excel = Microsoft.Office.Interop.Excel;

namespace LORRIRIA.Exporters
{
    public sealed class ExcelExporter : DataExporter
    {
        /// <summary>
        /// Stays null until CreateApplication runs, and DisposeCOM resets it to null.
        /// </summary>
        Excel.Application app;

        Excel.Workbook currentWorkbook;

        Excel._Worksheet currentWorksheet;

        /// <summary>
        /// The selection that the selection methods read; SelectCellRange, SelectRow and
        /// ShiftSelection replace it.
        /// </summary>
        Excel.Range currentCells;

        Excel.Chart currentChart;

        /// <summary>
        /// Turning off Interactive and ScreenUpdating stops user input and redraws while cells are
        /// written. The finally block turns them back on and releases the COM references, but never
        /// quits, so the user keeps the filled workbook.
        /// </summary>
        public override void Export()
        {
            try
            {
                // If an instance already exists, CreateApplication returns early and the
                // visibility argument is ignored.
                CreateApplication(true);
                ToggleAppInteractive(false);
                ExportInternal();
            }
            finally
            {
                ToggleAppInteractive(true);
                DisposeCOM();
            }
        }

        /// <summary>
        /// Quit runs in the finally block, so the hidden instance is closed even when exporting or
        /// saving throws.
        /// </summary>
        public override void Save(string filePath)
        {
            try
            {
                CreateApplication(false);
                ExportInternal();
                SaveWorkbook(filePath);
            }
            finally
            {
                CloseApplication();
                DisposeCOM();
            }
        }

        /// <summary>
        /// Gives the new workbook exactly worksheetCount sheets. For example, if the workbook
        /// starts with 3 sheets and the count is 2, sheet 3 is deleted; if the count is 5, sheets 1
        /// to 3 are reused and sheets 4 and 5 are added. Alerts are off meanwhile because deleting
        /// a sheet normally asks for confirmation.
        /// </summary>
        protected override void CreateWorkbook(int worksheetCount, Func<string, string> nameSelector)
        {
            // With no application, nothing is created and the fields stay as they were.
            if (app == null)
            {
                return;
            }

            bool previousDisplayAlerts = app.DisplayAlerts;
            app.DisplayAlerts = false;
            currentWorkbook = app.Workbooks.Add(System.Type.Missing);

            // Worksheets is 1-based, so the sheet at Count is the last one; it is deleted until
            // the count fits.
            while (currentWorkbook.Worksheets.Count > worksheetCount)
            {
                (currentWorkbook.Worksheets[currentWorkbook.Worksheets.Count] as Excel.Worksheet).Delete();
            }

            if (worksheetCount > 1)
            {
                Excel._Worksheet previous = null;

                // Worksheets.Add with no arguments inserts before the active sheet, so each sheet
                // is moved after the previous one to keep sheet i at position i, named from the
                // 1-based index.
                for (int i = 1; i <= worksheetCount; ++i)
                {
                    Excel._Worksheet worksheet = currentWorkbook.Worksheets.Count >= i ? currentWorkbook.Worksheets[i] : currentWorkbook.Worksheets.Add();
                    worksheet.Name = nameSelector(i.ToString());

                    if (previous != null)
                    {
                        worksheet.Move(System.Type.Missing, (object)previous);
                    }

                    previous = worksheet;
                }
            }
            else
            {
                // With a single sheet, the name selector gets an empty string instead of an index.
                currentWorkbook.Worksheets[1].Name = nameSelector(string.Empty);
            }

            currentWorksheet = currentWorkbook.Worksheets[1];
            app.DisplayAlerts = previousDisplayAlerts;
            app.UserControl = true;
        }

        /// <summary>
        /// Index is 1-based and taken from the active workbook's sheets.
        /// </summary>
        protected override void SelectWorksheet(int index)
        {
            currentWorksheet = app.Worksheets[index];
            currentWorksheet.Activate();
        }

        /// <summary>
        /// Row and column are 1-based Excel coordinates.
        /// </summary>
        protected override void PopulateCell(int row, int column, object value)
        {
            currentWorksheet.Cells[row, column].Value = value;
        }

        protected override void AnnotateCell(int row, int column, string value)
        {
            currentWorksheet.Cells[row, column].AddComment(value);
        }

        /// <summary>
        /// Both tuples are (rows, columns). For example, start (8, 2) with size (3, 4) selects
        /// B8:E10.
        /// </summary>
        protected override void SelectCellRange(Tuple<int, int> startCell, Tuple<int, int> size)
        {
            currentCells = currentWorksheet.Cells[startCell.Item1, startCell.Item2];
            currentCells = currentCells.Resize[size.Item1, size.Item2];
        }

        protected override void InsertRow(int index)
        {
            Excel.Range cell = currentWorksheet.Cells[index, 1];
            // Existing rows from index down move one row lower.
            cell.EntireRow.Insert(Excel.XlInsertShiftDirection.xlShiftDown);
        }

        protected override void SelectRow(int index)
        {
            currentCells = currentWorksheet.Cells[index, 1].EntireRow;
        }

        protected override void MergeSelectedCells()
        {
            currentCells.Merge();
        }

        protected override void FormatSelectedCellsAsMarkerRow()
        {
            currentCells.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
            currentCells.Font.Bold = true;

            // Light grey fill, converted to the OLE colour value that Interior.Color expects.
            System.Drawing.Color markerColor = System.Drawing.Color.FromArgb(0xCC, 0xCC, 0xCC);
            currentCells.Interior.Color = System.Drawing.ColorTranslator.ToOle(markerColor);
        }

        protected override void FreezeDescriptionRows()
        {
            var rowBelow = currentWorksheet["B1"].EntireRow;
            rowBelow.Select();

            // Panes are frozen only while the active window is in normal view; in other views the
            // freeze is skipped.
            if (rowBelow.Application.ActiveWindow.View == Excel.XlWindowView.xlNormalView)
            {
                rowBelow.Application.ActiveWindow.FreezePanes = true;
            }

            // Selects A1 so the whole row does not stay selected.
            currentWorksheet["A1"].Select();
        }

        /// <summary>
        /// Each flag is applied on its own, so any flag not set in style is cleared on the
        /// selection.
        /// </summary>
        protected override void SetFontStyleSelectedCells(DataExporter.FontStyles style)
        {
            currentCells.Font.Bold = (style & FontStyles.Bold) == FontStyles.Bold;
            currentCells.Font.Italic = (style & FontStyles.Italic) == FontStyles.Italic;
            currentCells.Font.Underline = (style & FontStyles.Underline) == FontStyles.Underline;
        }

        protected override void FormatSelectedCells(string numberFormat)
        {
            currentCells.NumberFormat = numberFormat;
        }

        protected override void FormatSelectedCellsAsDataHeaders()
        {
            currentCells.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
            currentCells.Borders[Excel.XlBordersIndex.xlEdgeBottom].Weight = Excel.XlBorderWeight.xlMedium;
            currentCells.Borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;
        }

        protected override void SetHorizontalAlignmentSelectedCells(DataExporter.CellHorizontalAlignment alignment)
        {
            Excel.XlHAlign xlAlign;

            switch (alignment)
            {
                case DataExporter.CellHorizontalAlignment.Center:
                    xlAlign = Excel.XlHAlign.xlHAlignCenter;
                    break;
                case DataExporter.CellHorizontalAlignment.Left:
                    xlAlign = Excel.XlHAlign.xlHAlignLeft;
                    break;
                case DataExporter.CellHorizontalAlignment.Right:
                    xlAlign = Excel.XlHAlign.xlHAlignRight;
                    break;
                default:
                    // Any other enum value falls back to Excel's general alignment.
                    xlAlign = Excel.XlHAlign.xlHAlignGeneral;
                    break;
            }

            currentCells.HorizontalAlignment = xlAlign;
        }

        protected override void AutofitAllColumns()
        {
            var columns = currentWorksheet.Columns.AutoFit();
        }

        protected override void PopulateSelectedCells(object value)
        {
            currentCells.Value = value;
        }

        /// <summary>
        /// Moves the whole selection and keeps its size.
        /// </summary>
        protected override void ShiftSelection(int verticalOffset, int horizontalOffset)
        {
            currentCells = currentCells.Offset[verticalOffset, horizontalOffset];
        }

        protected override void CreateChart(string name)
        {
            // Adds a chart sheet before the current worksheet; Name becomes that sheet's tab name.
            currentChart = currentWorkbook.Charts.Add(currentWorksheet);
            currentChart.Name = name;
            currentChart.HasTitle = true;
            currentChart.SizeWithWindow = true;
        }

        /// <summary>
        /// Plots one XY line series per channel. X values come from column B, and Y values come
        /// from consecutive columns after predefinedColumns. Visible grid rows map to sheet rows
        /// from row 8 on, and marker rows split each series so they are not plotted. channelCount
        /// must not exceed the number of visible children, because channelCollection is indexed up
        /// to it.
        /// </summary>
        protected override void AssignSelectedCellsToStandardChartSource(MTGrid grid, int channelCount, int rowCount, int predefinedColumns)
        {
            currentChart.HasTitle = true;
            currentChart.ChartTitle.Text = grid.Title;
            currentChart.ChartTitle.Font.Size = 16;
            currentChart.HasLegend = true;
            currentChart.HasDataTable = false;

            currentWorksheet.Activate();

            currentChart.ChartType = Excel.XlChartType.xlXYScatterLines;

            Excel.Axis categoryAxis = currentChart.Axes(Excel.XlAxisType.xlCategory, Excel.XlAxisGroup.xlPrimary);
            categoryAxis.TickLabels.Orientation = (Excel.XlTickLabelOrientation)(-45);
            categoryAxis.TickLabels.Font.Size = 8;

            // Backslash escapes make Excel treat slashes in the number format as literal
            // characters.
            string dateTimeFormatExcelReady = Helpers.GetDateTimeFormat().Replace("/", @"\/");
            string xValueFormat = dateTimeFormatExcelReady;
            bool isRecordingRateLessThanOneSecond = grid.Children.Datasets.Any(a => a.Device.ReadingRate.Seconds < 1);
            if (isRecordingRateLessThanOneSecond)
            {
                // When any device reads faster than once a second, the escaping is removed from
                // colons.
                xValueFormat = xValueFormat.Replace(@"\:", @":");
            }

            categoryAxis.TickLabels.NumberFormat = xValueFormat;
            categoryAxis.TickLabelPosition = Excel.XlTickLabelPosition.xlTickLabelPositionLow;
            categoryAxis.HasTitle = true;
            categoryAxis.AxisTitle.Caption = Properties.Resources.DateAndTime;
            categoryAxis.AxisTitle.Font.Size = 9;

            Excel.Axis valueAxis = currentChart.Axes(Excel.XlAxisType.xlValue, Excel.XlAxisGroup.xlPrimary);
            valueAxis.TickLabels.Font.Size = 8;
            valueAxis.HasTitle = true;
            valueAxis.AxisTitle.Caption = Properties.Resources.Value;
            valueAxis.AxisTitle.Font.Size = 9;

            // Only visible rows are counted, so list positions match sheet rows.
            var visibleTableRows = grid.List.Where(a => a.Visibility == Visibility.Visible).ToList();
            var visibleMarkerRows = visibleTableRows.OfType<MTGridMarkerRow>();
            // The last data row. For example, 100 rows and 2 visible markers give 100 + 7 + 2 =
            // 109.
            int lastRowValueIndex = rowCount + 7 + visibleMarkerRows.Count();
            var seriesColumnRanges = new List<string>();
            // Used as a row number: the first data row, 8.
            const int firstColumnNumber = 8;

            // Chart ranges use column B as the time column. The formatter returns a single cell
            // when the end does not exceed the start, for example (8, 8) gives "{0}8", where the
            // placeholder is later replaced by a column letter.
            string cellFormat = "{{0}}{0}";
            string cellRangeSeparator = ":";
            Func<int, int, string> cellRangeFormatter = (a, b) =>
            {
                string start = string.Format(cellFormat, a);

                if (b <= a)
                {
                    return start;
                }

                string end = string.Format(cellFormat, b);
                return string.Join(cellRangeSeparator, start, end);
            };

            // Example: markers at visible positions 0 and 5 sit on rows 8 and 13. The first one
            // only moves the start to 9; the second adds "{0}9:{0}12" and moves the start to 14.
            // The check below then adds "{0}14:{0}109".
            int startRowIndex = firstColumnNumber;
            foreach (var markerRow in visibleMarkerRows)
            {
                int currentRowIndex = visibleTableRows.IndexOf(markerRow) + firstColumnNumber;

                // A marker on the start row, including one right after another marker, gives no
                // range and is skipped.
                if (currentRowIndex == startRowIndex)
                {
                    startRowIndex += 1;
                    continue;
                }

                string dateTimeCellRange = cellRangeFormatter(startRowIndex, currentRowIndex - 1);
                seriesColumnRanges.Add(dateTimeCellRange);
                startRowIndex = currentRowIndex + 1;
            }

            if (startRowIndex < lastRowValueIndex)
            {
                seriesColumnRanges.Add(cellRangeFormatter(startRowIndex, lastRowValueIndex));
            }

            // A comma-separated union of ranges, so one series can skip the marker rows.
            string previousSeriesCellFormula = string.Join(", ", seriesColumnRanges);
            int seriesCount = channelCount;

            string seriesCellFormula = string.Format(previousSeriesCellFormula, "B");
            string seriesValueCellFormula = string.Empty;
            // Column number of the first channel; with 2 predefined columns it is 3, which is C.
            var currentChannel = predefinedColumns + 1;

            Excel.SeriesCollection seriesCollection = currentChart.SeriesCollection();

            var channelCollection = grid.Children.Where(a => a.Visible).ToList();
            // Deletes from the end because deleting an item shifts the later indices. This removes
            // any series Excel filled in on its own.
            for (int i = seriesCollection.Count; i >= 1; i--)
            {
                seriesCollection.Item(i).Delete();
            }

            currentChart.Refresh();

            for (int index = 0; index < seriesCount; ++index)
            {
                Excel.Series series = seriesCollection.NewSeries();

                string currentChannelString = GetExcelColumnName(index + currentChannel); // Sequential.
                seriesValueCellFormula = string.Format(previousSeriesCellFormula, currentChannelString);
                // The series name combines the channel header with the value in row 11 of the
                // channel's column.
                series.Name = channelCollection[index].ChannelHeaderText + "': " + currentWorksheet[currentChannelString + "11"].Value2;

                series.Values = currentWorksheet[seriesValueCellFormula];
                series.XValues = currentWorksheet[seriesCellFormula];
                currentChart.Refresh();
            }

            currentChart.Legend.Font.Size = 9;
        }

        protected override void SelectChart()
        {
            currentChart.Activate();
        }

        private void CreateApplication(bool isAppVisible)
        {
            if (app != null)
            {
                return;
            }

            app = new Excel.Application
            {
                Visible = isAppVisible,
                UserControl = isAppVisible,
                DisplayAlerts = false
            };

            // Closes any workbooks the new instance opened, with alerts off so no save prompt
            // appears.
            foreach (Excel.Workbook workbook in app.Workbooks)
            {
                workbook.Close();
            }

            app.DisplayAlerts = isAppVisible; // Back to default value so the user gets prompted to save or not.
        }

        private void CloseApplication()
        {
            app.Quit();
        }

        private void ToggleAppInteractive(bool interactive)
        {
            // The null check lets the finally blocks run even when creating Excel failed.
            if (app != null)
            {
                app.Interactive = interactive;
                app.ScreenUpdating = interactive;
            }
        }

        private void SaveWorkbook(string fileName)
        {
            currentWorkbook.Saved = true; // With Save As we don't want to be prompted with the standard Save dialog for an interop workbook that is flagged as not saved.
            // xlOpenXMLWorkbook writes the .xlsx format.
            currentWorkbook.SaveAs(fileName, Excel.XlFileFormat.xlOpenXMLWorkbook);
        }

        /// <summary>
        /// FinalReleaseComObject drops the runtime wrapper's reference count to zero. Releasing
        /// from the selection up to the application and setting each field to null makes a repeated
        /// call do nothing.
        /// </summary>
        private void DisposeCOM()
        {
            if (currentCells != null)
            {
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(currentCells);
                currentCells = null;
            }

            if (currentChart != null)
            {
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(currentChart);
                currentChart = null;
            }

            if (currentWorksheet != null)
            {
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(currentWorksheet);
                currentWorksheet = null;
            }

            if (currentWorkbook != null)
            {
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(currentWorkbook);
                currentWorkbook = null;
            }

            if (app != null)
            {
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(app);
                app = null;
            }
        }

        /// <summary>
        /// Converts a 1-based column number into letters in base 26 without a zero digit. For
        /// example, 28 gives (27 % 26) = 1, so 'B', then 1 gives 'A', so "AB". Numbers of zero or
        /// less give an empty string.
        /// </summary>
        private string GetExcelColumnName(int columnNumber)
        {
            int dividend = columnNumber;
            string columnName = string.Empty;

            while (dividend > 0)
            {
                int modulo = (dividend - 1) % 26;
                columnName = Convert.ToChar(65 + modulo) + columnName;
                dividend = (dividend - modulo) / 26;
            }

            return columnName;
        }
    }
}
