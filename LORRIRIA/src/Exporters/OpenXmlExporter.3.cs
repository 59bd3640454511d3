/*
 * Writes report output into an EPPlus ExcelPackage, either opening a temporary .xlsx with the
 * system's default program (Export) or saving it to a given path (Save). Both create a fresh
 * package, run ExportInternal and dispose the package afterwards. The protected overrides share
 * state: the package, the current worksheet, the current cell selection and the current chart
 * sheet. Selection helpers set currentCells, and the formatting, population and offset helpers act
 * on it, so a selection must come first. Cell and chart helpers use currentWorksheet, which
 * CreateWorkbook sets only for a single sheet; with several sheets, SelectWorksheet must set it.
 */
using LORRIRIA.Reports.Grid;
using OfficeOpenXml;
using OfficeOpenXml.Drawing.Chart;
using OfficeOpenXml.Style;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;

namespace LORRIRIA.Exporters
{
    public sealed class OpenXmlExporter : DataExporter
    {
        #region Fields

        /// <summary>
        /// Created fresh by Export and Save and disposed at the end of each, so the helpers below
        /// only have a package to work on while one of those calls is running.
        /// </summary>
        private ExcelPackage pkg;

        private ExcelWorksheet currentWorksheet;
        /// <summary>
        /// Range acted on by the merge, formatting, population and shift helpers; it is replaced by
        /// SelectCellRange, SelectRow and ShiftSelection.
        /// </summary>
        private ExcelRangeBase currentCells;
        /// <summary>
        /// Chart sheet from the latest CreateChart call, used by the series assignment and by
        /// SelectChart.
        /// </summary>
        private ExcelChartsheet currentChart;
        #endregion Fields

        #region Methods

        public override void Export()
        {
            try
            {
                // Instantiate the package
                pkg = new ExcelPackage();

                // Begin the export
                ExportInternal();

                // Create a temporary file and immediately open it
                string filePath = Path.Combine(Path.GetTempPath(), string.Format("Max_Omega{0}.xlsx", DateTime.Now.Ticks));
                // DateTime.Now.Ticks makes the temp name differ between exports. The file is saved
                // before Process.Start, which opens it with the program associated with .xlsx.
                pkg.SaveAs(new FileInfo(filePath));
                Process.Start(filePath);
            }
            finally
            {
                // The package is released whether or not exporting, saving or launching succeeds.
                pkg.Dispose();
            }
        }

        public override void Save(string filePath)
        {
            try
            {
                // Instantiate the package
                pkg = new ExcelPackage();

                // Begin the export
                ExportInternal();

                // Save the file to the provided location
                pkg.SaveAs(new FileInfo(filePath));
            }
            finally
            {
                pkg.Dispose();
            }
        }

        #region Sheet/File Helpers

        /// <summary>
        /// With a count of 0 or 1, the single sheet is named from nameSelector("") and becomes
        /// currentWorksheet directly. Otherwise, sheets are named from nameSelector("1") up to the
        /// count (3 gives "1", "2", "3"), and none of them is made current.
        /// </summary>
        protected override void CreateWorkbook(int worksheetCount, Func<string, string> nameSelector)
        {
            if (worksheetCount <= 1)
            {
                // Only one worksheet is required
                string worksheetName = nameSelector(string.Empty);
                currentWorksheet = pkg.Workbook.Worksheets.Add(worksheetName);
            }
            else
            {
                // Multiple worksheets are required
                for (int i = 1; i <= worksheetCount; i++)
                {
                    string worksheetName = nameSelector(i.ToString());
                    pkg.Workbook.Worksheets.Add(worksheetName);
                }
            }
        }
        protected override void SelectWorksheet(int index)
        {
            // Set and select the current worksheet
            currentWorksheet = pkg.Workbook.Worksheets[index];
            // Select marks this sheet as the selected tab in the workbook view.
            currentWorksheet.Select();
        }

        #endregion Sheet/File Helpers

        #region Cell Population Helpers

        /// <summary>
        /// EPPlus addresses cells from 1, so (1,1) is A1.
        /// </summary>
        protected override void PopulateCell(int row, int column, object value)
        {
            currentWorksheet.Cells[row, column].Value = value;
        }

        protected override void AnnotateCell(int row, int column, string value)
        {
            // Adds an Excel cell comment with an empty author.
            currentWorksheet.Cells[row, column].AddComment(value, string.Empty);
        }

        #endregion Cell Population Helpers

        #region Selection Helpers

        protected override void SelectCellRange(Tuple<int, int> startCell, Tuple<int, int> size)
        {
            // Turns a start cell and a (rows, columns) size into an inclusive range: start (3,2)
            // with size (2,4) ends at row 3+2-1=4, column 2+4-1=5, i.e. B3:E4.
            currentCells = currentWorksheet.Cells[startCell.Item1, startCell.Item2, startCell.Item1 + size.Item1 - 1, startCell.Item2 + size.Item2 - 1];
        }

        protected override void InsertRow(int index)
        {
            // Inserts a single row at index, pushing the existing rows down.
            currentWorksheet.InsertRow(index, 1);
        }
        protected override void SelectRow(int rowIndex)
        {
            // Spans from column 1 across as many columns as the sheet's used range holds, so the
            // same call selects a wider row once more columns are filled.
            currentCells = currentWorksheet.Cells[rowIndex, 1, rowIndex, currentWorksheet.Dimension.Columns];
        }

        #endregion Selection Helpers

        #region Formatting Helpers

        protected override void MergeSelectedCells()
        {
            currentCells.Merge = true;
        }

        /// <summary>
        /// Marker rows are bold, left-aligned and filled light gray (204,204,204). The fill pattern
        /// is set to Solid before the color because EPPlus only accepts a background color on a
        /// patterned fill.
        /// </summary>
        protected override void FormatSelectedCellsAsMarkerRow()
        {
            currentCells.Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
            currentCells.Style.Font.Bold = true;
            System.Drawing.Color backgroundColor = System.Drawing.Color.FromArgb(204, 204, 204);
            currentCells.Style.Fill.PatternType = ExcelFillStyle.Solid;
            currentCells.Style.Fill.BackgroundColor.SetColor(backgroundColor);
        }

        protected override void FreezeDescriptionRows()
        {
            // FreezePanes(8,1) keeps rows 1 to 7 in view while scrolling and freezes no columns.
            currentWorksheet.View.FreezePanes(8, 1);
        }

        protected override void SetFontStyleSelectedCells(FontStyles style)
        {
            // Each flag is tested on its own, so a flag missing from style turns that attribute
            // off; Bold|Underline gives bold, non-italic, underlined text.
            currentCells.Style.Font.Bold = (style & FontStyles.Bold) == FontStyles.Bold;
            currentCells.Style.Font.Italic = (style & FontStyles.Italic) == FontStyles.Italic;
            currentCells.Style.Font.UnderLine = (style & FontStyles.Underline) == FontStyles.Underline;
        }

        protected override void FormatSelectedCells(string numberFormat)
        {
            currentCells.Style.Numberformat.Format = numberFormat;
        }

        /// <summary>
        /// Centered text with a medium bottom border marks header cells off from the data below.
        /// </summary>
        protected override void FormatSelectedCellsAsDataHeaders()
        {
            currentCells.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            currentCells.Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
        }

        protected override void SetHorizontalAlignmentSelectedCells(CellHorizontalAlignment alignment)
        {
            ExcelHorizontalAlignment excelAlignment;
            switch (alignment)
            {
                case CellHorizontalAlignment.Center:
                    excelAlignment = ExcelHorizontalAlignment.Center;
                    break;
                case CellHorizontalAlignment.Left:
                    excelAlignment = ExcelHorizontalAlignment.Left;
                    break;
                case CellHorizontalAlignment.Right:
                    excelAlignment = ExcelHorizontalAlignment.Right;
                    break;
                // Any value not mapped above falls back to Excel's General alignment.
                default:
                    excelAlignment = ExcelHorizontalAlignment.General;
                    break;
            }

            currentCells.Style.HorizontalAlignment = excelAlignment;
        }

        protected override void AutofitAllColumns()
        {
            // Widths are fitted from rows 1 to 100 only, across the used columns; content further
            // down does not affect column widths.
            currentWorksheet.Cells[1, 1, 100, currentWorksheet.Dimension.Columns].AutoFitColumns();
        }

        #endregion Formatting Helpers

        #region Offsetting Helpers

        protected override void PopulateSelectedCells(object value)
        {
            currentCells.Value = value;
        }

        protected override void ShiftSelection(int verticalOffset, int horizontalOffset)
        {
            // Offset keeps the range size and moves it by the given rows and columns, so B3:E4
            // shifted by (1,0) becomes B4:E5.
            currentCells = currentCells.Offset(verticalOffset, horizontalOffset);
        }

        #endregion Offsetting Helpers

        #region Chart Helpers

        protected override void CreateChart(string name)
        {
            // Adds a separate chart sheet holding a scatter-with-lines chart, then moves its tab
            // before the current worksheet, so currentWorksheet must already be set.
            currentChart = pkg.Workbook.Worksheets.AddChart(name, eChartType.XYScatterLines);
            pkg.Workbook.Worksheets.MoveBefore(name, currentWorksheet.Name);
        }

        /// <summary>
        /// Builds one series per child of grid from the current worksheet. Data starts at row 8,
        /// row 7 holds the column labels, and column 2 holds the date/time X values shared by every
        /// series.
        /// </summary>
        protected override void AssignSelectedCellsToStandardChartSource(MTGrid grid, int channelCount, int rowCount, int predefinedColumns)
        {
            // Assigns the selected cell range to a chart line series
            ExcelChart chart = currentChart.Chart;

            int currentCol = predefinedColumns;
            var seriesFont = new Font(Properties.Resources.RegularFontName, 9, FontStyle.Bold);
            // Shortens the year in the axis date format, so MM/dd/yyyy becomes MM/dd/yy.
            var axisFormat = Helpers.GetDateTimeFormat().Replace("/yyyy", "/yy");

            //Title
            chart.Title.Text = grid.Title;
            chart.Title.Font.SetFromFont(new Font(Properties.Resources.RegularFontName, 16, FontStyle.Bold));
            
            //X-Axis
            chart.XAxis.Font.Size = 8;
            chart.XAxis.Format = axisFormat;
            // Low keeps the X tick labels at the low end of the Y axis, below the plotted lines.
            chart.XAxis.TickLabelPosition = eTickLabelPosition.Low;
            chart.XAxis.Title.Text = LORRIRIA.Properties.Resources.DateAndTime;
            chart.XAxis.Title.Font.SetFromFont(seriesFont);
            chart.XAxis.MajorTickMark = eAxisTickMark.Out;
            chart.XAxis.MinorTickMark = eAxisTickMark.None;

            //Y-Axis
            chart.YAxis.Font.Size = 8;
            chart.YAxis.Title.Text = LORRIRIA.Properties.Resources.Value;
            chart.YAxis.Title.Font.SetFromFont(seriesFont);
            chart.YAxis.MajorTickMark = eAxisTickMark.Out;
            chart.YAxis.MinorTickMark = eAxisTickMark.None;

            // Add Series to the chart
            for (int index = 0; index < grid.Children.Count; index++)
            {
                // Y columns follow the predefined ones: with predefinedColumns 2 and three
                // children, the series read columns 3, 4 and 5.
                currentCol++;
                // Using ExcelRangeBase for X and Y because ExcelRange seems to trigger misinterpretation of data - they must be time
                ExcelChartSerie series = chart.Series.Add(currentWorksheet.Cells[8, currentCol, currentWorksheet.Dimension.Rows, currentCol],
                                                      currentWorksheet.Cells[8, 2, currentWorksheet.Dimension.Rows, 2]); //Datetime
                // The header joins the child's channel header text with the row-7 label of its
                // column; a null label leaves the part after the dash empty.
                series.Header = $"{grid.Children[index].ChannelHeaderText} - {currentWorksheet.Cells[7, currentCol].Value?.ToString()}";
       
            }

            //Legend
            chart.Legend.Font.Size = 9;

            //Needed to modify ChartXML directly to ensure markers did not show
            var node = chart.ChartXml.DocumentElement.GetElementsByTagName("c:ser")[0];
            // The list indexer yields null when the chart has no series, and the XML edit is then
            // skipped; otherwise only the first series element is edited.
            if (node == null)
                return;
            // Replaces a marker whose symbol is none with a size-5 circle marker that has no
            // outline.
            node.InnerXml = node.InnerXml.Replace("<c:marker><c:symbol val=\"none\" /></c:marker>", "<c:marker><c:symbol val=\"circle\" /><c:size val=\"5\" /><c:spPr><a:ln><a:noFill /></a:ln></c:spPr></c:marker>");
            // Drops the round line-join element and keeps the head and tail end settings.
            node.InnerXml = node.InnerXml.Replace("<a:round /><a:headEnd type=\"none\" /><a:tailEnd type=\"none\" />", "<a:headEnd type=\"none\" /><a:tailEnd type=\"none\" />");                                
        }

        protected override void SelectChart()
        {
            currentChart.Select();
        }

        #endregion Chart Helpers

        #endregion Methods
    }
}
