using LORRIRIA.Reports.Grid;
using OfficeOpenXml;
using OfficeOpenXml.Drawing.Chart;
using OfficeOpenXml.Style;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Media;

namespace LORRIRIA.Exporters
{
    /// <summary>
    /// Exports a <see cref="MTGrid"/> to the Open XML file format
    /// </summary>
    public sealed class OpenXmlExporter : DataExporter
    {
        /// <summary>
        /// Holds the workbook for the duration of a single Export or Save call; both create a new
        /// package and dispose it in their finally block, so it is never reused between calls.
        /// </summary>
        ExcelPackage pkg;
        ExcelWorksheet currentWorksheet;
        ExcelRangeBase currentCells;
        ExcelChartsheet currentChart;

        /// <summary>
        /// Name of the temporary file Export opens; {0} takes the current ticks.
        /// </summary>
        const string TEMP_NAME = "{0}.xlsx";

        public OpenXmlExporter(LORRIRIA.Reports.MTReport report) : base(report)
        {
        }

        /// <summary>
        /// Writes data and devices information to OpenXML file and opens the file
        /// </summary>
        public override void Export()
        {
            string tempFile;

            try
            {
                pkg = new ExcelPackage();

                /* Parse the data. */
                ExportInternal();

                /* Create a temporary file and open it. */
                tempFile = Path.Combine(Path.GetTempPath(), string.Format(TEMP_NAME, DateTime.Now.Ticks));
                // The package has to be saved before Process.Start runs, because the shell opens
                // whatever is on disk at that moment. The temp file is left behind after the
                // package is disposed.
                pkg.SaveAs(new FileInfo(tempFile));
                // Opens the file with the program the shell associates with its extension, so
                // TEMP_NAME has to end in an extension that Excel is registered for.
                Process.Start(tempFile);
            }
            finally
            {
                // If the constructor on the first line of the try throws, pkg still holds the
                // package from an earlier call, or null, and Dispose then runs on that.
                pkg.Dispose();
            }
        }

        /// <summary>
        /// Writes data and devices information to OpenXML file and saves the file
        /// </summary>
        /// <param name="filePath">The path to the file</param>
        public override void Save(string filePath)
        {
            try
            {
                pkg = new ExcelPackage();
                ExportInternal();
                pkg.SaveAs(new FileInfo(filePath));
            }
            finally
            {
                pkg.Dispose();
            }
        }
        #region DataExporter Implementations
        #region Workbook/Worksheet
        /// <summary>
        /// Creates a new worksheets. If `worksheetCount` is greater than 1, each worksheet is appended with its corresponding one-based index.
        /// </summary>
        /// <param name="worksheetCount">The number of worksheets to create.</param>
        /// <param name="nameSelector">Returns the desired name of a worksheet from its index.</param>
        protected override void CreateWorkbook(int worksheetCount, Func<string, string> nameSelector)
        {
            if (worksheetCount > 1)
            {
                string worksheetName;

                // The nameSelector receives the one-based index as text, for example "1", "2",
                // "3". In the single-sheet branch it receives an empty string instead.
                for (int i = 1; i <= worksheetCount; i++)
                {
                    /* The worksheet name. */
                    worksheetName = nameSelector(i.ToString());

                    /* Create it. */
                    pkg.Workbook.Worksheets.Add(worksheetName);
                }
            }
            else
            {
                /* The worksheet name. */
                string worksheetName = nameSelector(string.Empty);

                /* Create it. */
                currentWorksheet = pkg.Workbook.Worksheets.Add(worksheetName);
            }
        }

        /// <summary>
        /// Selects the worksheet at the specified index.
        /// </summary>
        /// <param name="index">The index of the worksheet to select</param>
        protected override void SelectWorksheet(int index)
        {
            // EPPlus of this era indexes worksheets from one, so index 1 selects the first sheet.
            currentWorksheet = pkg.Workbook.Worksheets[index];
            currentWorksheet.Select();
        }

        /// <summary>
        /// Sets the value of a cell at the specified position to the specified value.
        /// </summary>
        /// <param name="row">The one-based row position of the cell.</param>
        /// <param name="column">The one-based column position of the cell.</param>
        /// <param name="value">The value to set the cell to.</param>
        protected override void PopulateCell(int row, int column, object value)
        {
            currentWorksheet.Cells[row, column].Value = value;
        }

        /// <summary>
        /// Sets a comment or remark for a cell at the specified position.
        /// </summary>
        /// <param name="row">The one-based row position of the cell.</param>
        /// <param name="column">The one-based column position of the cell.</param>
        /// <param name="value">The value to set the comment to.</param>
        protected override void AnnotateCell(int row, int column, string value)
        {
            currentWorksheet.Cells[row, column].AddComment(value, string.Empty);
        }
        #endregion

        #region Cells
        /// <summary>
        /// Selects a range of cells. The range is located by row and column coordinates.
        /// </summary>
        /// <param name="startCell">The top left cell of the range.</param>
        /// <param name="size">The width and height of the range.</param>
        protected override void SelectCellRange(Tuple<int, int> startCell, Tuple<int, int> size)
        {
            // Item1 is the row and Item2 is the column for both tuples. For example, start (8,3)
            // with size (5,2) gives the range rows 8 to 12, columns 3 to 4.
            currentCells = currentWorksheet.Cells[startCell.Item1, startCell.Item2, startCell.Item1 + size.Item1 - 1, startCell.Item2 + size.Item2 - 1];
        }

        /// <summary>
        /// Inserts a row before the row at the specified position.
        /// </summary>
        /// <param name="index">The one-based index of the row to insert.</param>
        protected override void InsertRow(int index)
        {
            // Inserts one row at index, so the existing rows shift down and any cell positions
            // recorded earlier now point one row off.
            currentWorksheet.InsertRow(index, 1);
        }

        /// <summary>
        /// Selects a row in a <see cref="LORRIRIA.Reports.Grid.MTGrid"/>.
        /// </summary>
        /// <param name="rowIndex">The row index in the grid of the row to select.</param>
        protected override void SelectRow(int rowIndex)
        {
            // Spans column 1 up to the sheet's used width, so the sheet must already hold data; on
            // an empty sheet Dimension is null.
            currentCells = currentWorksheet.Cells[rowIndex, 1, rowIndex, currentWorksheet.Dimension.Columns];
        }

        /// <summary>
        /// Merges all selected cells into one.
        /// </summary>
        protected override void MergeSelectedCells()
        {
            currentCells.Merge = true;
        }

        /// <summary>
        /// Formats the selected cells to be used as a marker row.
        /// </summary>
        protected override void FormatSelectedCellsAsMarkerRow()
        {
            currentCells.Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;    // change appearance
            currentCells.Style.Font.Bold = true;

            // shade the row background
            System.Drawing.Color color = System.Drawing.Color.FromArgb(204, 204, 204);
            currentCells.Style.Fill.PatternType = ExcelFillStyle.Solid;
            currentCells.Style.Fill.BackgroundColor.SetColor(color);
        }

        /// <summary>
        /// Freezes the cells above the data rows from being scrolled.
        /// </summary>
        protected override void FreezeDescriptionRows()
        {
            // freeze header
            currentWorksheet.View.FreezePanes(8, 1);
        }

        /// <summary>
        /// Applies a font style to all selected cells.
        /// </summary>
        /// <param name="style">The font style to apply.</param>
        protected override void SetFontStyleSelectedCells(FontStyles style)
        {
            currentCells.Style.Font.Bold = (style & FontStyles.Bold) == FontStyles.Bold;
            currentCells.Style.Font.Italic = (style & FontStyles.Italic) == FontStyles.Italic;
            currentCells.Style.Font.UnderLine = (style & FontStyles.Underline) == FontStyles.Underline;
        }

        /// <summary>
        /// Applies a .NET Framework format string to the number format of selected cells.
        /// </summary>
        /// <param name="numberFormat">The .NET Framework format string to apply to the number format.</param>
        protected override void FormatSelectedCells(string numberFormat)
        {
            // The string is passed through to Excel unchanged, so it only works where .NET and
            // Excel format syntax overlap.
            currentCells.Style.Numberformat.Format = numberFormat;
        }

        /// <summary>
        /// Formats all selected cells to be used as table column headers.
        /// </summary>
        protected override void FormatSelectedCellsAsDataHeaders()
        {
            currentCells.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;

            currentCells.Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
        }

        /// <summary>
        /// Sets the horizontal alignment of selected cells.
        /// </summary>
        /// <param name="alignment">The horizontal alignment to give the cell.</param>
        protected override void SetHorizontalAlignmentSelectedCells(CellHorizontalAlignment alignment)
        {
            ExcelHorizontalAlignment alg;

            switch (alignment)
            {
                case CellHorizontalAlignment.Center:
                    alg = ExcelHorizontalAlignment.Center;
                    break;
                case CellHorizontalAlignment.Left:
                    alg = ExcelHorizontalAlignment.Left;
                    break;
                case CellHorizontalAlignment.Right:
                    alg = ExcelHorizontalAlignment.Right;
                    break;
                default:
                    alg = ExcelHorizontalAlignment.General;
                    break;
            }

            currentCells.Style.HorizontalAlignment = alg;
        }

        /// <summary>
        /// Adjusts the width of all columns to fit all of their containing data.
        /// </summary>
        protected override void AutofitAllColumns()
        {
            // Autofits only rows 1 to 100, which bounds the cost on large sheets; widths therefore
            // ignore any data below row 100.
            currentWorksheet.Cells[1, 1, 100, currentWorksheet.Dimension.Columns].AutoFitColumns();
        }

        /// <summary>
        /// Sets the value of all selected cells.
        /// </summary>
        /// <param name="value">The value to set all selected cells to.</param>
        protected override void PopulateSelectedCells(object value)
        {
            currentCells.Value = value;
        }

        /// <summary>
        /// Shifts the selected cells by a horizontal and vertical offset.
        /// </summary>
        /// <param name="verticalOffset">How much to shift the cells vertically.</param>
        /// <param name="horizontalOffset">How much to shift the cells horizontally.</param>
        protected override void ShiftSelection(int verticalOffset, int horizontalOffset)
        {
            // Moves the range without changing its size. A negative offset that goes past row 1 or
            // column 1 makes EPPlus throw.
            currentCells = currentCells.Offset(verticalOffset, horizontalOffset);
        }
        #endregion

        #region Charts
        /// <summary>
        /// Creates a new chart named `name`.
        /// </summary>
        protected override void CreateChart(string name)
        {
            // Adds a separate chart sheet rather than embedding the chart in a worksheet. The name
            // must be unique in the workbook.
            currentChart = pkg.Workbook.Worksheets.AddChart(name, eChartType.XYScatterLines);

            // move the chart sheet so it will show up before the Data tab
            pkg.Workbook.Worksheets.MoveBefore(name, currentWorksheet.Name);
        }

        /// <summary>
        /// Sets the plot values for the <see cref="LORRIRIA.Reports.Grid.MTGrid"/> elements of the currently selected cells.
        /// </summary>
        protected override void AssignSelectedCellsToStandardChartSource(MTGrid grid, int channelCount, int rowCount, int predefinedColumns)
        {
            ExcelChart chart = currentChart.Chart;
            const string FontName = "Arial";
            Font originalFont = new Font(FontName, 9, System.Drawing.FontStyle.Bold);

            // Excel has no "tt" token, so it is turned into AM/PM. For example, "h:mm tt" becomes
            // "h:mm AM/PM".
            string datetimeFormat = Helpers.GetDateTimeFormat().Replace("tt", "AM/PM");

            // set title
            chart.Title.Text = grid.Title;
            chart.Title.Font.SetFromFont(new Font(FontName, 16, System.Drawing.FontStyle.Bold));

            // set the x-Axis properties
            chart.XAxis.Font.Size = 8;
            chart.XAxis.Format = datetimeFormat;
            chart.XAxis.TickLabelPosition = eTickLabelPosition.Low;
            chart.XAxis.Title.Text = LORRIRIA.Properties.Resources.DateAndTime;
            chart.XAxis.Title.Font.SetFromFont(originalFont);
            chart.XAxis.MajorTickMark = eAxisTickMark.Out;
            chart.XAxis.MinorTickMark = eAxisTickMark.None;

            // set the y-Axis properties
            chart.YAxis.Font.Size = 8;
            chart.YAxis.Title.Text = LORRIRIA.Properties.Resources.Value;
            chart.YAxis.Title.Font.SetFromFont(originalFont);
            chart.YAxis.MajorTickMark = eAxisTickMark.Out;
            chart.YAxis.MinorTickMark = eAxisTickMark.None;

            // add the plot series, etc.
            int valueCol = predefinedColumns;

            // The loop assumes one worksheet column per grid child, placed right after the
            // predefined columns. With predefinedColumns = 2, child 0 plots column 3.
            for (int i = 0; i < grid.Children.Count; i++)
            {
                valueCol++;

                // Y values come from the child's column and X values from column 2, which holds
                // the timestamps. Both run from row 8 to the last used row.
                chart.Series.Add(currentWorksheet.Cells[8, valueCol, currentWorksheet.Dimension.Rows, valueCol],
                              currentWorksheet.Cells[8, 2, currentWorksheet.Dimension.Rows, 2])
                           .Header = grid.Children[i].ChannelHeaderText + " " + currentWorksheet.Cells[7, valueCol].Value?.ToString();
            }

            chart.Legend.Font.Size = 9;

            // since we don't have access to folder/files, manually edit the "chart.xml" XML 
            System.Xml.XmlNode node = chart.ChartXml.DocumentElement.GetElementsByTagName("c:chart")[0];
            // These Replace calls match EPPlus's serialized text exactly. If the whitespace or
            // attribute formatting differs, they silently do nothing.
            node.InnerXml = node.InnerXml.Replace("<c:bandFmts />", "<c:bandFmts><c:bandFmt><c:idx val=\"0\"/></c:bandFmt></c:bandFmts>");
            node.InnerXml = node.InnerXml.Replace("<c:gapWidth val=\"150\" />", "<c:gapWidth val=\"30\" />");
        }

        /// <summary>
        /// Selects the currently active chart.
        /// </summary>
        protected override void SelectChart()
        {
            currentChart.Select();
        }
        #endregion
        #endregion
    }
}
