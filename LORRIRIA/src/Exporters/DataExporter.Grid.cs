using System;
using System.Collections.Generic;
using System.Linq;
using LORRIRIA.Properties;
using LORRIRIA.Reports.Grid;
using WPFLocalizeExtension.Engine;

namespace LORRIRIA.Exporters {
    public abstract partial class DataExporter {
        /// <summary>
        /// Exports a grid: each worksheet starts with the description rows (title, dates, duration
        /// and the channel header texts) and the column headers on row PREDEFINED_ROWS, followed
        /// by the readings: number, time, then one column per visible view. Time markers become
        /// marker rows at their place among the readings. With cropToSelected only the readings
        /// and markers the grid shows (those in the time slice) are written. Readings beyond
        /// maxRows go on further worksheets, and the chart, when asked for, plots the first
        /// worksheet.
        /// </summary>
        protected void ExportGrid(MTGrid grid, bool generateChart, bool cropToSelected, int maxRows) {
            string dtFormat = Helpers.GetDateTimeFormat();
            string dtFormatXl = dtFormat.Replace("tt", "AM/PM");
            // Hidden views are left out, as the grid and its printout leave them out; the chart
            // names its series after the visible views in this order.
            var views = Enumerable.Range(0, grid.Children.Count).Where(i => grid.Children[i].Visible).ToList();
            int channelCount = views.Count;

            var rows = grid.List.ToList();
            var dataRows = rows.OfType<MTDataGridRow>().ToList();
            // Positions (among the data rows) of the readings left out.
            var indexFilter = new List<int>();
            if (cropToSelected) {
                for (int i = 0; i < dataRows.Count; i++) {
                    if (dataRows[i].Visibility != System.Windows.Visibility.Visible) {
                        indexFilter.Add(i);
                    }
                }
            }
            int keptCount = dataRows.Count - indexFilter.Count;
            int worksheetCount = Math.Max(1, (keptCount + maxRows - 1) / maxRows);

            CreateWorkbook(worksheetCount, num => CleanSheetName(grid.Title, "{0} {1}", num));

            int kept = 0;
            int dataIndex = 0;
            for (int sheet = 1; sheet <= worksheetCount; sheet++) {
                SelectWorksheet(sheet);
                WriteGridDescription(grid, views, dataRows, dtFormatXl);

                // The rows of this worksheet: up to maxRows kept readings, with the markers that
                // stand before them.
                var sheetRows = new List<MTDataGridRow>();
                var sheetFilter = new List<int>();
                var markers = new List<Tuple<int, MTGridMarkerRow>>();
                int rowIndex = 0;
                for (; rowIndex < rows.Count && kept < maxRows * sheet; rowIndex++) {
                    var marker = rows[rowIndex] as MTGridMarkerRow;
                    if (marker != null) {
                        if (!cropToSelected || marker.Visibility == System.Windows.Visibility.Visible) {
                            markers.Add(new Tuple<int, MTGridMarkerRow>(sheetRows.Count, marker));
                        }
                        continue;
                    }
                    var dataRow = rows[rowIndex] as MTDataGridRow;
                    if (dataRow == null) {
                        continue;
                    }
                    if (indexFilter.Contains(dataIndex)) {
                        sheetFilter.Add(sheetRows.Count);
                    }
                    else {
                        kept++;
                    }
                    sheetRows.Add(dataRow);
                    dataIndex++;
                }
                rows.RemoveRange(0, rowIndex);

                int count = sheetRows.Count - sheetFilter.Count;
                int firstRow = PREDEFINED_ROWS + 1;

                var numbers = new object[count, 1];
                PopulateDataArray(numbers, sheetRows.Select(r => (object)r.RowNumber), sheetFilter);
                PopulateCellsChunkyStyle(firstRow, 1, numbers);

                var times = new object[count, 1];
                PopulateDataArray(times, sheetRows.Select(r => (object)r.Time), sheetFilter);
                PopulateCellsChunkyStyle(firstRow, 2, times);
                if (count > 0) {
                    SelectCellRange(new Tuple<int, int>(firstRow, 2), new Tuple<int, int>(count, 1));
                    FormatSelectedCells(dtFormatXl);
                }

                for (int c = 0; c < channelCount; c++) {
                    var values = new object[count, 1];
                    int v = views[c];
                    PopulateDataArray(values, sheetRows.Select(r => v < r.Values.Count && r.Values[v] != null ? (object)r.Values[v].HighPoint : null), sheetFilter);
                    PopulateCellsChunkyStyle(firstRow, PREDEFINED_COLUMNS + 1 + c, values);
                }

                // Markers are inserted from the top, so each one moves the readings below it
                // (and the markers still to come) down one row.
                int inserted = 0;
                foreach (var marker in markers) {
                    int before = marker.Item1 - sheetFilter.Count(f => f < marker.Item1);
                    InsertMarkerRow(firstRow + before + inserted, marker.Item2.FullLabel, marker.Item2.Color);
                    inserted++;
                }

                FreezeDescriptionRows();
                AutofitAllColumns();
            }

            if (generateChart) {
                SelectWorksheet(1);
                CreateChart(CleanSheetName(grid.Title, "{0} {1}", Resources.Graph));
                AssignSelectedCellsToStandardChartSource(grid, channelCount, keptCount, PREDEFINED_COLUMNS);
                SelectChart();
            }
        }

        /// <summary>
        /// Writes the description rows and the column headers of a grid worksheet.
        /// </summary>
        private void WriteGridDescription(MTGrid grid, IList<int> views, IList<MTDataGridRow> dataRows, string dtFormatXl) {
            int row = 1;
            int dataCol = 2;
            DateTime start = dataRows.Count > 0 ? dataRows[0].Time : DateTime.MinValue;
            DateTime end = dataRows.Count > 0 ? dataRows[dataRows.Count - 1].Time : DateTime.MinValue;

            PopulateCell(row, 1, Resources.TitleColon);
            PopulateCell(row, dataCol, grid.Title);
            PopulateCell(++row, 1, Resources.CreatedDateColon);
            PopulateCell(row, dataCol, grid.CreatedDate);
            FormatDateTimeCell(row, dataCol, dtFormatXl);
            PopulateCell(++row, 1, Resources.ModifiedDateColon);
            PopulateCell(row, dataCol, grid.ModifiedDate);
            FormatDateTimeCell(row, dataCol, dtFormatXl);
            PopulateCell(++row, 1, Resources.StartTimeColon);
            PopulateCell(row, dataCol, start);
            FormatDateTimeCell(row, dataCol, dtFormatXl);
            PopulateCell(++row, 1, Resources.EndTimeColon);
            PopulateCell(row, dataCol, end);
            FormatDateTimeCell(row, dataCol, dtFormatXl);
            PopulateCell(++row, 1, Resources.DurationColon);
            PopulateCell(row, dataCol, TimesToDurationStringConverter.Instance.Convert(new object[] { start, end }, typeof(string), null, LocalizeDictionary.Instance.Culture));
            SelectCellRange(new Tuple<int, int>(1, 1), new Tuple<int, int>(row, 1));
            SetFontStyleSelectedCells(FontStyles.Bold);

            // The channel header texts stand on the last description row, above their columns;
            // the chart names each series by this text and the column header below it.
            for (int c = 0; c < views.Count; c++) {
                var view = grid.Children[views[c]];
                PopulateCell(row, PREDEFINED_COLUMNS + 1 + c, view.ChannelHeaderText);
                PopulateCell(PREDEFINED_ROWS, PREDEFINED_COLUMNS + 1 + c, string.Format("{0}-{1}", view.Title, view.Unit.Label));
            }

            PopulateCell(PREDEFINED_ROWS, 1, Resources.Reading);
            PopulateCell(PREDEFINED_ROWS, 2, Resources.DateAndTime);
            SelectCellRange(new Tuple<int, int>(PREDEFINED_ROWS, 1), new Tuple<int, int>(1, PREDEFINED_COLUMNS + views.Count));
            SetFontStyleSelectedCells(FontStyles.Bold);
            FormatSelectedCellsAsDataHeaders();
        }
    }
}
