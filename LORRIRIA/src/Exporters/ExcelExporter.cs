using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Office.Interop.Excel;

namespace LORRIRIA.Exporters
{
    /// <summary>
    /// Class for exporting data to Excel.
    /// </summary>
    public sealed class ExcelExporter : DataExporter
    {
        #region Fields (5)

        private Microsoft.Office.Interop.Excel.Application app;
        private Workbook currentWorkbook;
        private _Worksheet currentWorksheet;
        private Microsoft.Office.Interop.Excel.Range currentCells;
        private Chart currentChart;

        #endregion Fields

        public ExcelExporter(LORRIRIA.Reports.MTReport report) : base(report)
        {
        }

        #region Methods

        /// <summary>
        /// Exports data to an Excel instance without saving.
        /// </summary>
        public override void Export()
        {
            try
            {
                // The visible instance is left open for the user, so Export only restores
                // interactivity and releases references without quitting.
                this.CreateApplication(true);
                this.ToggleAppInteractive(false);
                this.ExportInternal();
            }
            finally
            {
                // Interactivity and screen updating are restored before the references are
                // released, even if the export throws. Otherwise the user would be left with a
                // frozen Excel window.
                ToggleAppInteractive(true);
                DisposeCOM();
            }
        }

        /// <summary>
        /// Exports and saves data.
        /// </summary>
        /// <param name="filePath">Location to save document.</param>
        public override void Save(string filePath)
        {
            try
            {
                this.CreateApplication(false);
                this.ExportInternal();
                this.SaveWorkbook(filePath);
            }
            finally
            {
                // The hidden instance is quit before release so that no background Excel process
                // is left behind.
                CloseApplication();
                DisposeCOM();
            }
        }

        #region Excel Operations

        /// <summary>
        /// Creates a new workbook.
        /// </summary>
        /// <param name="worksheetCount">Number of worksheets in this workbook.</param>
        /// <param name="nameSelector">Selects names for created worksheets.</param>
        protected override void CreateWorkbook(int worksheetCount, Func<string, string> nameSelector)
        {
            // Without an application no workbook is created, and later cell operations would find
            // no current worksheet.
            if (this.app == null)
            {
                return;
            }

            // Alerts stay off while excess sheets are deleted so that Delete does not ask for
            // confirmation.
            bool previousDisplayAlerts = this.app.DisplayAlerts;
            this.app.DisplayAlerts = false;

            currentWorkbook = app.Workbooks.Add();

            // Excess default sheets are removed from the end until only the requested count
            // remains.
            while (currentWorkbook.Worksheets.Count > worksheetCount)
            {
                (currentWorkbook.Worksheets[currentWorkbook.Worksheets.Count] as Microsoft.Office.Interop.Excel.Worksheet).Delete();
            }

            if (worksheetCount > 1)
            {
                _Worksheet previousSheet = null;

                for (int i = 1; i <= worksheetCount; i++)
                {
                    // Worksheets.Add inserts before the active sheet, so each added sheet is moved
                    // after the previous one to keep the order 1..n.
                    _Worksheet currentSheet = currentWorkbook.Worksheets.Count >= i ?
                        currentWorkbook.Worksheets[i] : currentWorkbook.Worksheets.Add();

                    // The selector receives the 1-based sheet number as a string; a single sheet
                    // gets an empty string instead.
                    currentSheet.Name = nameSelector.Invoke(i.ToString());

                    if (previousSheet != null)
                    {
                        currentSheet.Move(After: previousSheet);
                    }

                    previousSheet = currentSheet;
                }
            }
            else
            {
                currentWorkbook.Worksheets[1].Name = nameSelector.Invoke(string.Empty);
            }

            this.currentWorksheet = currentWorkbook.Worksheets[1];
            this.app.DisplayAlerts = previousDisplayAlerts;
            this.app.UserControl = true;
        }

        /// <summary>
        /// Selects a specific worksheet.
        /// </summary>
        /// <param name="index">Worksheet index.</param>
        protected override void SelectWorksheet(int index)
        {
            // Resolves against the active workbook, with a 1-based index.
            this.currentWorksheet = this.app.Worksheets[index];
            this.currentWorksheet.Activate();
        }

        /// <summary>
        /// Populates a specific cell with a value.
        /// </summary>
        /// <param name="row">Cell row.</param>
        /// <param name="column">Cell column.</param>
        /// <param name="value">Value to populate.</param>
        protected override void PopulateCell(int row, int column, object value)
        {
            this.currentWorksheet.Cells[row, column].Value = value;
        }

        /// <summary>
        /// Adds a cell comment.
        /// </summary>
        /// <param name="row">Cell row.</param>
        /// <param name="column">Cell column.</param>
        /// <param name="value">Comment text.</param>
        protected override void AnnotateCell(int row, int column, string value)
        {
            this.currentWorksheet.Cells[row, column].AddComment(value);
        }

        /// <summary>
        /// Selects a range of cells.
        /// </summary>
        /// <param name="startCell">Top left cell coordinate.</param>
        /// <param name="size">Size of selection.</param>
        protected override void SelectCellRange(Tuple<int, int> startCell, Tuple<int, int> size)
        {
            currentCells = this.currentWorksheet.Cells[startCell.Item1, startCell.Item2];
            // Item1 is the row count and Item2 the column count, measured from the top-left cell.
            currentCells = currentCells.Resize(size.Item1, size.Item2);
        }

        /// <summary>
        /// Inserts a row.
        /// </summary>
        /// <param name="index">Row value of inserted row.</param>
        protected override void InsertRow(int index)
        {
            // The row at index and all rows below it move down by one.
            this.currentWorksheet.Cells[index, 1].EntireRow.Insert(XlInsertShiftDirection.xlShiftDown, Type.Missing);
        }

        /// <summary>
        /// Selects the row given.
        /// </summary>
        /// <param name="index">Row to be selected.</param>
        protected override void SelectRow(int index)
        {
            var row = this.currentWorksheet.Cells[index, 1];
            currentCells = row.EntireRow;
        }

        /// <summary>
        /// Merges selected cells.
        /// </summary>
        protected override void MergeSelectedCells()
        {
            this.currentCells.Merge();
        }

        /// <summary>
        /// Formats selected cells as a marked row.
        /// </summary>
        protected override void FormatSelectedCellsAsMarkerRow()
        {
            currentCells.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            currentCells.Font.Bold = true;

            var rowColor = System.Drawing.Color.FromArgb(204, 204, 204);
            // Interior.Color expects an OLE color value, so the RGB color is converted first.
            currentCells.Interior.Color = System.Drawing.ColorTranslator.ToOle(rowColor);
        }

        /// <summary>
        /// Freezes all description rows in a spreadsheet.
        /// </summary>
        protected override void FreezeDescriptionRows()
        {
            // Freezing at the first row after the description rows keeps all description rows
            // above the split.
            Microsoft.Office.Interop.Excel.Range firstDataRow = currentWorksheet[$"A{PREDEFINED_ROWS + 1}"].EntireRow;
            firstDataRow.Select();

            // Panes are frozen only in normal view; in any other view the sheet is left unfrozen.
            if (firstDataRow.Application.ActiveWindow.View == XlWindowView.xlNormalView)
            {
                firstDataRow.Application.ActiveWindow.FreezePanes = true;
            }

            // Select first cell in spreadsheet
            currentWorksheet["A1"].Select();
        }

        /// <summary>
        /// Sets the font style of selected cells.
        /// </summary>
        /// <param name="style">Font style to apply.</param>
        protected override void SetFontStyleSelectedCells(FontStyles style)
        {
            // Each flag is applied independently, and a style without a flag clears that
            // attribute.
            this.currentCells.Font.Bold = (style & FontStyles.Bold) == FontStyles.Bold;
            this.currentCells.Font.Italic = (style & FontStyles.Italic) == FontStyles.Italic;
            currentCells.Font.Underline = (style & FontStyles.Underline) == FontStyles.Underline;
        }

        /// <summary>
        /// Sets the number format of selected cells.
        /// </summary>
        /// <param name="numberFormat">Number format to be used.</param>
        protected override void FormatSelectedCells(string numberFormat)
        {
            this.currentCells.NumberFormat = numberFormat;
        }

        /// <summary>
        /// Sets selected cells to be data headers.
        /// </summary>
        protected override void FormatSelectedCellsAsDataHeaders()
        {
            this.currentCells.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            this.currentCells.Borders[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlMedium;
            this.currentCells.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        }

        /// <summary>
        /// Sets the horizontal alignment of selected cells.
        /// </summary>
        /// <param name="alignment">Alignment to be used.</param>
        protected override void SetHorizontalAlignmentSelectedCells(CellHorizontalAlignment alignment)
        {
            XlHAlign halign;

            switch (alignment)
            {
                // Unrecognized alignments fall back to General.
                default:
                case CellHorizontalAlignment.Auto:
                    halign = XlHAlign.xlHAlignGeneral;
                    break;

                case CellHorizontalAlignment.Center:
                    halign = XlHAlign.xlHAlignCenter;
                    break;

                case CellHorizontalAlignment.Left:
                    halign = XlHAlign.xlHAlignLeft;
                    break;

                case CellHorizontalAlignment.Right:
                    halign = XlHAlign.xlHAlignRight;
                    break;
            }

            this.currentCells.HorizontalAlignment = halign;
        }

        /// <summary>
        /// Automatically resize all columns to fit their contents.
        /// </summary>
        protected override void AutofitAllColumns()
        {
            this.currentWorksheet.Columns.AutoFit();
        }

        /// <summary>
        /// Populates selected cells with a value.
        /// </summary>
        /// <param name="value">Value to populate.</param>
        protected override void PopulateSelectedCells(object value)
        {
            this.currentCells.Value = value;
        }

        /// <summary>
        /// Shifts the current selection by specific horizontal/vertical offsets.
        /// </summary>
        /// <param name="verticalOffset">Vertical offset in cells.</param>
        /// <param name="horizontalOffset">Horizontal offset in cells.</param>
        protected override void ShiftSelection(int verticalOffset, int horizontalOffset)
        {
            // The offset keeps the selection's size and only moves its position.
            currentCells = currentCells.Offset[verticalOffset, horizontalOffset];
        }

        /// <summary>
        /// Creates a chart from the current app.
        /// </summary>
        /// <param name="name">Chart name.</param>
        protected override void CreateChart(string name)
        {
            // The chart sheet is inserted before the current worksheet.
            this.currentChart = currentWorkbook.Charts.Add(currentWorksheet);
            this.currentChart.Name = name;
            this.currentChart.HasTitle = true;
            this.currentChart.SizeWithWindow = true;
        }

        /// <summary>
        /// Assigns selected cells to a standard chart.
        /// </summary>
        /// <param name="grid">Source grid.</param>
        /// <param name="channelCount">Total channel count.</param>
        /// <param name="rowCount">Total row count.</param>
        /// <param name="predefinedColumns">Total predefined columns.</param>
        protected override void AssignSelectedCellsToStandardChartSource(LORRIRIA.Reports.Grid.MTGrid grid, int channelCount, int rowCount, int predefinedColumns)
        {
            currentChart.HasTitle = true;
            currentChart.ChartTitle.Text = grid.Title;
            currentChart.ChartTitle.Font.Size = 16;
            currentChart.HasLegend = true;
            currentChart.HasDataTable = false;

            // Need to make this the active sheet before operating on the chart, so don't remove this line
            currentWorksheet.Activate();
            // Chart format later populates into datapoints enclosed in parentheses, which represents (X, Y)
            currentChart.ChartType = XlChartType.xlXYScatterLines;

            Axis categoryAxis = ((_Chart)currentChart).Axes(XlAxisType.xlCategory, XlAxisGroup.xlPrimary);
            // Rotate category labels so that they don't overlap on the horizontal alignment
            categoryAxis.TickLabels.Orientation = (XlTickLabelOrientation)(-45);
            categoryAxis.TickLabels.Font.Size = 8;

            // Add datetime to Excel chart data point format
            var format = Helpers.GetDateTimeFormat().Replace("tt", "AM/PM");
            string newFormat = format;

            // If any dataset's ReadingRate.Seconds is below 1, tick labels gain milliseconds ("ss"
            // becomes "ss.000") so that sub-second points stay distinguishable.
            if (grid.Children.Datasets.Any(a => a.Device.ReadingRate.Seconds < 1))
            {
                newFormat = newFormat.Replace("ss", "ss.000");
            }
            categoryAxis.TickLabels.NumberFormat = newFormat;
            categoryAxis.TickLabelPosition = XlTickLabelPosition.xlTickLabelPositionLow;
            categoryAxis.HasTitle = true;
            categoryAxis.AxisTitle.Caption = LORRIRIA.Properties.Resources.DateAndTime;
            categoryAxis.AxisTitle.Font.Size = 9;

            Axis valueAxis = ((_Chart)currentChart).Axes(XlAxisType.xlValue, XlAxisGroup.xlPrimary);
            valueAxis.TickLabels.Font.Size = 8;
            valueAxis.HasTitle = true;
            valueAxis.AxisTitle.Caption = LORRIRIA.Properties.Resources.Value;
            valueAxis.AxisTitle.Font.Size = 9;

            // Select only the markers that are visible in the spreadsheet
            var rows = grid.List.Where(a => a.Visibility == System.Windows.Visibility.Visible).ToList();

            // Generate cell range discluding marker rows
            var markerRows = rows.OfType<LORRIRIA.Reports.Grid.MTGridMarkerRow>();
            // Worked example: rowCount 10 with 2 visible marker rows gives lastRow 10 + 7 + 2 =
            // 19. Data rows begin at row 8, so marker rows lengthen the block that the chart must
            // span.
            int lastRow = rowCount + 7 + markerRows.Count();
            var standardRowRanges = new List<string>();
            int dataColStart = 8;

            // Keep track of row begin and row end
            int rowIndex = dataColStart;

            // Generate a string to represent a range of cells - all rows should be included when generating a chart
            string cellFormat = "{{0}}{0}";
            string cellRangeSeparator = ":";
            Func<int, int, string> selectCellExpression = (startRow, endRow) =>
            {
                string startCell = string.Format(cellFormat, startRow);
                // If the end row is not past the start row, the range is a single cell such as
                // "{0}8" rather than "{0}8:{0}8".
                if (endRow <= startRow)
                {
                    return startCell;
                }

                string endCell = string.Format(cellFormat, endRow);
                return string.Join(cellRangeSeparator, startCell, endCell);
            };
            // Row numbers come from positions in the visible list, so hidden rows must already be
            // absent from the sheet. Example: a marker at list index 5 sits on row 13, closing
            // range "{0}8:{0}12", and the next range starts at row 14.
            foreach (var markerRow in markerRows)
            {
                int currentMarker = rows.IndexOf(markerRow) + dataColStart;

                // Reset inclusive cell range, increment start index
                if (currentMarker == rowIndex)
                {
                    rowIndex++;
                    continue;
                }

                // Add range to list
                var cellRange = selectCellExpression.Invoke(rowIndex, currentMarker - 1);
                standardRowRanges.Add(cellRange);

                // Reset start and end indices for range generation
                rowIndex = currentMarker + 1;
            }

            // Add remaining rows
            if (rowIndex < lastRow)
            {
                standardRowRanges.Add(selectCellExpression.Invoke(rowIndex, lastRow));
            }

            // Comma-joined areas form one multi-area reference, e.g. "{0}8:{0}12,{0}14:{0}19".
            // This skips the marker rows without breaking the series.
            string cellRangesToEvaluate = string.Join(",", standardRowRanges);
            var totalSeries = channelCount;

            // X values always come from the time column B and use the same row areas as every Y
            // column, so the points line up row by row.
            string xRangeCoordinates = string.Format(cellRangesToEvaluate, "B");
            string yRangeCoordinates = string.Empty;

            // Channel i maps to column predefinedColumns + 1 + i. With 2 predefined columns,
            // channel 0 is column C.
            int firstColumn = predefinedColumns + 1;
            SeriesCollection sc = ((_Chart)currentChart).SeriesCollection();
            // Must hold at least channelCount visible entries, because it is indexed by series
            // number below.
            List<LORRIRIA.Reports.DSViewStates.ViewStateBase> dsStates = grid.Children.Where(a => a.Visible).ToList();

            // Clear all series in a single pass to avoid interop COM exception on deletion from enumerable
            for (var i = sc.Count; i >= 1; i--)
            {
                sc.Item(i).Delete();
            }
            currentChart.Refresh();

            for (int i = 0; i < totalSeries; i++)
            {
                Series s = sc.NewSeries();
                var currentColumnName = this.GetExcelColumnName(i + firstColumn);
                yRangeCoordinates = string.Format(cellRangesToEvaluate, currentColumnName);

                // Add channel header text and first result to chart series name so that users can sort through chart series easily
                // Currently, Excel does not provide a way to select all chart series at once, so only top level series name is readily available for the user
                s.Name = dsStates[i].ChannelHeaderText + ": " + currentWorksheet[currentColumnName + "7"].Value2;

                // Populate series
                s.Values = currentWorksheet[yRangeCoordinates];
                s.XValues = currentWorksheet[xRangeCoordinates];
                currentChart.Refresh();
            }

            currentChart.Legend.Font.Size = 9;
        }

        /// <summary>
        /// Activates selected chart.
        /// </summary>
        protected override void SelectChart()
        {
            this.currentChart.Activate();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates an Excel application instance.
        /// </summary>
        /// <param name="isAppVisible">Specifies whether created application should be visible.</param>
        private void CreateApplication(bool isAppVisible)
        {
            // An existing instance is reused as is, so its visibility is not changed.
            if (app != null)
            {
                return;
            }

            app = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));

            app.Visible = isAppVisible;
            app.UserControl = isAppVisible;
            app.DisplayAlerts = false;

            // Alerts are off here so that closing any workbooks the instance starts with does not
            // prompt to save.
            foreach (Workbook wb in app.Workbooks)
            {
                wb.Close();
            }

            app.DisplayAlerts = isAppVisible;
        }

        /// <summary>
        /// Quits the application.
        /// </summary>
        private void CloseApplication()
        {
            this.app.Quit();
        }

        /// <summary>
        /// Toggles user interaction options for the app.
        /// </summary>
        /// <param name="interactive">Whether to enable user interaction with the app.</param>
        private void ToggleAppInteractive(bool interactive)
        {
            // If for whatever reason the app is not available, do nothing
            if (this.app == null)
            {
                return;
            }

            this.app.Interactive = interactive;
            this.app.ScreenUpdating = interactive;
        }

        /// <summary>
        /// Saves the current workbook.
        /// </summary>
        /// <param name="fileName">File path for save location.</param>
        private void SaveWorkbook(string fileName)
        {
            this.currentWorkbook.Saved = true;
            this.currentWorkbook.SaveAs(fileName, XlFileFormat.xlOpenXMLWorkbook);
        }

        /// <summary>
        /// Disposes of all instance variables.
        /// </summary>
        private void DisposeCOM()
        {
            // Child objects are released before their workbook and application, and each field is
            // nulled so a later export creates fresh objects.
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
        /// Returns the Excel column name based on a 1-based column index.
        /// Will loop around alphabet after column 'Z' is 26, i.e. the 27th column would be 'AA'.
        /// </summary>
        /// <param name="columnNumber">Column index.</param>
        private string GetExcelColumnName(int columnNumber)
        {
            // Bijective base 26. Example 28: (27 % 26) = 1 gives 'B', then dividend (28 - 1) / 26
            // = 1 gives 'A', so the result is "AB". Zero or negative input returns an empty
            // string.
            int dividend = columnNumber;
            string columnName = string.Empty;

            while (dividend > 0)
            {
                int modulo = (dividend - 1) % 26;
                columnName = Convert.ToChar(65 + modulo).ToString() + columnName;
                dividend = (dividend - modulo) / 26;
            }

            return columnName;
        }

        #endregion

        #endregion Methods
    }
}
