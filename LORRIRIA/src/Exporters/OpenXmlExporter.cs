/*
 * Writes exported data into an .xlsx workbook through EPPlus, either to a temporary file that is
 * then opened with the system's default handler or to a path the caller gives. Export and Save
 * each create a fresh ExcelPackage, run the base class's ExportInternal and dispose the package
 * afterwards, so the protected overrides below can only work on a package while that call is
 * running. Those overrides share three selection fields: a current worksheet, a current cell range
 * and a current chartsheet. Selection calls such as SelectWorksheet, SelectCellRange, SelectRow
 * and ShiftSelection set them, and the populate, merge and format calls then act on whatever is
 * selected.
 */
using System;
using System.Drawing;
using System.IO;
using OfficeOpenXml;
using OfficeOpenXml.Drawing.Chart;
using OfficeOpenXml.Style;

namespace LORRIRIA.Exporters
{
    public sealed class OpenXmlExporter : DataExporter
    {
        /// <summary>
        /// Assigned anew by Export and Save and disposed in their finally blocks, so after either
        /// returns it refers to a disposed package.
        /// </summary>
        ExcelPackage pkg;
        ExcelWorksheet currentWorksheet;
        /// <summary>
        /// Target of every method that works on the selected cells and of MergeSelectedCells;
        /// SelectCellRange or SelectRow must set it before those are called.
        /// </summary>
        ExcelRangeBase currentCells;
        /// <summary>
        /// Set by CreateChart; AssignSelectedCellsToStandardChartSource and SelectChart work on it.
        /// </summary>
        ExcelChartsheet currentChart;

        public override void Export()
        {
            try
            {
                pkg = new ExcelPackage();

                ExportInternal();

                // The tick count of the local time gives a file name made only of digits in the
                // temp folder, and the file stays there after it is opened.
                var filePath = Path.Combine(Path.GetTempPath(), String.Format("{0}.xlsx", DateTime.Now.Ticks));
                pkg.SaveAs(new FileInfo(filePath));
                // Opens the saved workbook with whatever program the system associates with .xlsx
                // files.
                System.Diagnostics.Process.Start(filePath);
            }
            finally
            {
                pkg.Dispose();
            }
        }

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

        protected override void CreateWorkbook(int worksheetCount, Func<string, string> nameSelector)
        {
            // With more than one sheet each is named from nameSelector("1"), nameSelector("2") and
            // so on, and none becomes current, so SelectWorksheet must run before any cell call;
            // with one or zero a single sheet is named from an empty string and made current.
            if (worksheetCount > 1)
            {
                for (int i = 1; i <= worksheetCount; i++)
                {
                    var worksheetName = nameSelector(i.ToString());
                    pkg.Workbook.Worksheets.Add(worksheetName);
                }
                return;
            }

            var name = nameSelector(String.Empty);
            currentWorksheet = pkg.Workbook.Worksheets.Add(name);
        }

        protected override void SelectWorksheet(int index)
        {
            currentWorksheet = pkg.Workbook.Worksheets[index];
            currentWorksheet.Select();
        }

        protected override void PopulateCell(int row, int column, object value)
        {
            currentWorksheet.Cells[row, column].Value = value;
        }

        protected override void AnnotateCell(int row, int column, string value)
        {
            // Adds a cell comment whose author is an empty string.
            currentWorksheet.Cells[row, column].AddComment(value, String.Empty);
        }

        protected override void SelectCellRange(Tuple<int, int> startCell, Tuple<int, int> size)
        {
            // Size is (rows, columns) and both ends are inclusive, so start (3, 2) with size (2,
            // 4) selects rows 3 to 4 and columns 2 to 5.
            currentCells = currentWorksheet.Cells[startCell.Item1, startCell.Item2, startCell.Item1 + size.Item1 - 1, startCell.Item2 + size.Item2 - 1];
        }

        protected override void InsertRow(int index)
        {
            currentWorksheet.InsertRow(index, 1);
        }

        protected override void SelectRow(int rowIndex)
        {
            // Spans from column 1 to the last column of the used range reported by Dimension, so
            // columns filled later are not part of the selection.
            currentCells = currentWorksheet.Cells[rowIndex, 1, rowIndex, currentWorksheet.Dimension.Columns];
        }

        protected override void MergeSelectedCells()
        {
            currentCells.Merge = true;
        }

        protected override void FormatSelectedCellsAsMarkerRow()
        {
            currentCells.Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
            currentCells.Style.Font.Bold = true;

            // Light gray, applied below as a solid fill behind the bold, left-aligned marker text.
            Color markerRowColor = Color.FromArgb(204, 204, 204);

            currentCells.Style.Fill.PatternType = ExcelFillStyle.Solid;
            currentCells.Style.Fill.BackgroundColor.SetColor(markerRowColor);
        }

        protected override void FreezeDescriptionRows()
        {
            // FreezePanes(8, 1) keeps rows 1 to 7 in view while scrolling and freezes no columns;
            // the chart code also reads lot numbers from row 7 and data from row 8 onward.
            currentWorksheet.View.FreezePanes(8, 1);
        }

        protected override void SetFontStyleSelectedCells(FontStyles style)
        {
            // Each flag is tested on its own and unset flags switch their style off, so Bold |
            // Italic makes the cells bold and italic and clears any underline.
            currentCells.Style.Font.Bold = (style & FontStyles.Bold) == FontStyles.Bold;
            currentCells.Style.Font.Italic = (style & FontStyles.Italic) == FontStyles.Italic;
            currentCells.Style.Font.UnderLine = (style & FontStyles.Underline) == FontStyles.Underline;
        }

        protected override void FormatSelectedCells(string numberFormat)
        {
            currentCells.Style.Numberformat.Format = numberFormat;
        }

        protected override void FormatSelectedCellsAsDataHeaders()
        {
            currentCells.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            currentCells.Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
        }

        protected override void SetHorizontalAlignmentSelectedCells(CellHorizontalAlignment alignment)
        {
            ExcelHorizontalAlignment horizontalAlignment;
            switch (alignment)
            {
                case CellHorizontalAlignment.Center:
                    horizontalAlignment = ExcelHorizontalAlignment.Center;
                    break;
                case CellHorizontalAlignment.Left:
                    horizontalAlignment = ExcelHorizontalAlignment.Left;
                    break;
                case CellHorizontalAlignment.Right:
                    horizontalAlignment = ExcelHorizontalAlignment.Right;
                    break;
                // Any other enum value falls back to Excel's General alignment.
                default:
                    horizontalAlignment = ExcelHorizontalAlignment.General;
                    break;
            }

            currentCells.Style.HorizontalAlignment = horizontalAlignment;
        }

        protected override void AutofitAllColumns()
        {
            // Only rows 1 to 100 are measured, so longer text further down does not widen a
            // column; Dimension supplies the last used column.
            currentWorksheet.Cells[1, 1, 100, currentWorksheet.Dimension.Columns].AutoFitColumns();
        }

        protected override void PopulateSelectedCells(object value)
        {
            currentCells.Value = value;
        }

        protected override void ShiftSelection(int verticalOffset, int horizontalOffset)
        {
            // Offset moves the range by whole rows and columns and keeps its size: rows 3 to 4
            // shifted by (1, 0) become rows 4 to 5.
            currentCells = currentCells.Offset(verticalOffset, horizontalOffset);
        }

        protected override void CreateChart(string name)
        {
            // Adds a separate chartsheet of scatter-with-lines type and moves its tab in front of
            // the current worksheet, so currentWorksheet must already be set.
            currentChart = pkg.Workbook.Worksheets.AddChart(name, eChartType.XYScatterLines);
            pkg.Workbook.Worksheets.MoveBefore(name, currentWorksheet.Name);
        }

        /// <summary>
        /// Builds one series per grid child from fixed worksheet positions rather than from
        /// currentCells: data start at row 8 and run to the last used row, X values come from
        /// column 2 and Y values from the columns after predefinedColumns.
        /// </summary>
        protected override void AssignSelectedCellsToStandardChartSource(LORRIRIA.Reports.Grid.MTGrid grid, int channelCount, int rowCount, int predefinedColumns)
        {
            ExcelChart ch = currentChart.Chart;
            int range;
            int size;
            #region Initialization
            string FontName = "Verdana";
            var axisTitleFont = new Font(FontName, 9, FontStyle.Bold);
            // Drops the seconds from the date-time format used for X axis labels, so a format
            // containing HH:mm:ss becomes HH:mm.
            var dateNTimeFormat = Helpers.GetDateTimeFormat().Replace(":ss", String.Empty);
            #endregion

            ch.Title.Text = grid.Title;
            ch.Title.Font.SetFromFont(new Font(FontName, 16, FontStyle.Bold));

            //XAxis
            ch.XAxis.Font.Size = 8;
            ch.XAxis.Format = dateNTimeFormat;
            ch.XAxis.TickLabelPosition = eTickLabelPosition.Low;
            ch.XAxis.Title.Text = LORRIRIA.Properties.Resources.DateAndTime;
            ch.XAxis.Title.Font.SetFromFont(axisTitleFont);
            ch.XAxis.MajorTickMark = eAxisTickMark.Out;
            ch.XAxis.MinorTickMark = eAxisTickMark.None;

            //YAxis
            ch.YAxis.Font.Size = 8;
            ch.YAxis.Title.Text = LORRIRIA.Properties.Resources.Value;
            ch.YAxis.Title.Font.SetFromFont(axisTitleFont);
            ch.YAxis.MajorTickMark = eAxisTickMark.Out;
            ch.YAxis.MinorTickMark = eAxisTickMark.None;

            // With predefinedColumns 2 and three children, the loop reads Y values from columns 3,
            // 4 and 5.
            range = predefinedColumns;
            for (size = 0; size < grid.Children.Count; size++)
            {
                ++range;
                var modelName = currentWorksheet.Cells[8, range, currentWorksheet.Dimension.Rows, range];
                var lotNumber = currentWorksheet.Cells[7, range];
                var rate = currentWorksheet.Cells[8, 2, currentWorksheet.Dimension.Rows, 2];

                // EPPlus takes the Y range first and the X range second; the legend text is the
                // child's header, the delimiter constant and the row 7 value of that column, with
                // nothing after the delimiter when that cell is empty.
                ch.Series.Add(modelName, rate).Header = grid.Children[size].ChannelHeaderText + Constants.CHART_LEGEND_DELIMITER + lotNumber.Value?.ToString();
            }

            //Legend
            ch.Legend.Font.Size = 9;

            //Clean Up Chart
            var lineChartNode = ch.ChartXml.DocumentElement.GetElementsByTagName("c:lineChart")[0];
            // XmlNodeList's indexer returns null for an index past the end, so the edits run only
            // when the chart XML holds a c:lineChart element.
            if (lineChartNode != null)
            {
            // Plain text replacements on the serialized XML remove markers written as val="1" and
            // put an autoUpdate element before each thickness element, so they depend on the exact
            // text EPPlus writes.
            lineChartNode.InnerXml = lineChartNode.InnerXml.Replace("<c:marker val=\"1\"/>", "");
            lineChartNode.InnerXml = lineChartNode.InnerXml.Replace("<c:thickness", "<c:autoUpdate val=\"1\"/>\r\n\t\t\t\t\t<c:thickness");
            }

        }

        protected override void SelectChart()
        {
            currentChart.Select();
        }
    }

}
