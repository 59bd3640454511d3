/*
 * Writes a report into a workbook through abstract cell, selection and formatting operations that
 * a subclass supplies for its own file format. ExportInternal picks the path: statistics reports
 * go to ExportStatistics, while every other report is exported as an MTGrid through ExportGrid.
 * ExportStatistics writes a bold label column of report metadata, then the dataset and statistics
 * tables copied from the visible columns and rows of the statistics window's grids. Most
 * formatting calls act on the cells last chosen by SelectCellRange or SelectRow, so a selection
 * step must come before each format call. Rows and columns are counted from 1.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.DataGrid;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Reports.Statistics;
using LORRIRIA.Security;
using WPFLocalizeExtension.Engine;

namespace LORRIRIA.Exporters;

public abstract partial class DataExporter
{
	[Flags]
	protected enum FontStyles
	{
		None = 0,
		Bold = 1,
		Italic = 2,
		Underline = 3
	}

	protected enum CellHorizontalAlignment
	{
		Auto,
		Left,
		Center,
		Right
	}

	protected const int PREDEFINED_COLUMNS = 2;

	protected const int PREDEFINED_ROWS = 7;

	private readonly MTReport _report;

	private bool _generateChart;

	private bool _cropToSelected;

	/// <summary>
	/// Starts at 2^20 minus 7, which is 1,048,569.
	/// </summary>
	private int _maxRows = (int)Math.Pow(2.0, 20.0) - 7;

	protected MTReport Report => _report;

	public bool GenerateChart
	{
		get
		{
			return _generateChart;
		}
		set
		{
			_generateChart = value;
		}
	}

	public bool CropToSelected
	{
		get
		{
			return _cropToSelected;
		}
		set
		{
			_cropToSelected = value;
		}
	}

	public int MaxRowsPerWorksheet
	{
		get
		{
			return _maxRows;
		}
		set
		{
			_maxRows = value;
		}
	}

	public DataExporter(MTReport report)
	{
		_report = report;
	}

	protected void ExportInternal()
	{
		// Grid reports are exported as they are, and every other non-statistics report is first
		// wrapped in a new MTGrid.
		MTGrid mTGrid;
		if (Report.Type == ReportType.Statistics)
		{
			ExportStatistics(Report as MTStatisticsView, MaxRowsPerWorksheet);
			return;
		}
		if (Report.Type == ReportType.Grid)
		{
			mTGrid = (Report as MTGrid);
		}
		else
		{
			// GraphTitleNamingMethod is forced to 0 only while the MTGrid is built, and the saved
			// value is written back afterwards.
			int graphTitleNamingMethod = Settings.Default.GraphTitleNamingMethod;
			Settings.Default.GraphTitleNamingMethod = 0;
			mTGrid = new MTGrid(Report);
			mTGrid.Title = Report.Title;
			Settings.Default.GraphTitleNamingMethod = graphTitleNamingMethod;
		}
		ExportGrid(mTGrid, GenerateChart, CropToSelected, MaxRowsPerWorksheet);
	}

	public abstract void Save(string filePath);

	public abstract void Export();

	protected abstract void CreateWorkbook(int worksheetCount, Func<string, string> nameSelector);

	protected abstract void SelectWorksheet(int index);

	protected abstract void PopulateCell(int row, int column, object value);

	protected abstract void AnnotateCell(int row, int column, string value);

	/// <summary>
	/// The first tuple is the top-left (row, column) and the second is the size as (rows, columns),
	/// so ((5,1),(1,4)) selects row 5, columns 1 to 4.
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
	/// Used after a single-cell selection to move it right, so (0, 1) turns (8,1) into (8,2).
	/// </summary>
	protected abstract void ShiftSelection(int verticalOffset, int horizontalOffset);

	protected abstract void AutofitAllColumns();

	protected abstract void FreezeDescriptionRows();

	protected abstract void CreateChart(string name);

	protected abstract void AssignSelectedCellsToStandardChartSource(MTGrid grid, int channelCount, int rowCount, int predefinedColums);

	protected abstract void SelectChart();

	public void ExportStatistics(MTStatisticsView report, int maxRows)
	{
		// The selector ignores its argument and names the single sheet after the cleaned report
		// title.
		CreateWorkbook(1, (string a) => CleanSheetName(report.Title, "{0}", string.Empty));
		int num = 1;
		int column = 1;
		int num2 = 2;
		string dateTimeFormat = Helpers.GetDateTimeFormat();
		// The .NET format is kept to recognise date strings in the grids, and the copy with AM/PM
		// replacing tt is the one applied to cells.
		string format = dateTimeFormat.Replace("tt", "AM/PM");
		int visibleCount = report.DatasetSummaries.VisibleCount;
		PopulateCell(num, column, Resources.TitleColon);
		int num3 = num;
		num = num3 + 1;
		PopulateCell(num3, num2, report.Title);
		// Creator and last-modifier rows appear only when Secure is enabled, so the header block
		// takes 6 rows without security and 8 with it.
		if (Secure.IsEnabled)
		{
			PopulateCell(num, column, Resources.CreatedByColon);
			PopulateCell(num++, num2, report.CreationUser.ToString());
		}
		PopulateCell(num, column, Resources.CreatedDateColon);
		PopulateCell(num, num2, report.CreatedDate);
		FormatDateTimeCell(num++, num2, format);
		if (Secure.IsEnabled)
		{
			PopulateCell(num, column, Resources.LastModifiedByColon);
			PopulateCell(num++, num2, report.LastModifiedUser.ToString());
		}
		PopulateCell(num, column, Resources.ModifiedDateColon);
		PopulateCell(num, num2, report.ModifiedDate);
		FormatDateTimeCell(num++, num2, format);
		PopulateCell(num, column, Resources.StartTimeColon);
		PopulateCell(num, num2, report.DatasetSummaries.StartTime);
		FormatDateTimeCell(num++, num2, format);
		PopulateCell(num, column, Resources.EndTimeColon);
		PopulateCell(num, num2, report.DatasetSummaries.EndTime);
		FormatDateTimeCell(num++, num2, format);
		PopulateCell(num, column, Resources.DurationColon);
		TimesToDurationStringConverter instance = TimesToDurationStringConverter.Instance;
		object value = instance.Convert(new object[2] { report.DatasetSummaries.StartTime, report.DatasetSummaries.EndTime }, typeof(string), null, LocalizeDictionary.Instance.Culture);
		PopulateCell(num, num2, value);
		// Selects (num) rows of column 1, so every label from row 1 to the duration row is made
		// bold.
		SelectCellRange(new Tuple<int, int>(1, 1), new Tuple<int, int>(num, 1));
		SetFontStyleSelectedCells(FontStyles.Bold);
		// Leaves one blank row, so with security off the Datasets line lands on row 8.
		num += 2;
		PopulateCell(num, column, Resources.DatasetsColon);
		SelectCellRange(new Tuple<int, int>(num, 1), new Tuple<int, int>(1, 1));
		SetFontStyleSelectedCells(FontStyles.Bold);
		PopulateCell(num++, num2, visibleCount);
		ShiftSelection(0, 1);
		SetHorizontalAlignmentSelectedCells(CellHorizontalAlignment.Left);
		StatisticsWindow statisticsWindow = report.Content as StatisticsWindow;
		ThemedDataGrid datasetGrid = statisticsWindow.DatasetGrid;
		DataGridTextColumn[] datasetColumns = (from a in datasetGrid.Columns.OfType<DataGridTextColumn>()
			where a.Visibility == Visibility.Visible
			orderby a.DisplayIndex
			select a).ToArray();
		DatasetSummaryVM[] datasetRows = (from a in datasetGrid.Items.Cast<DatasetSummaryVM>()
			where a.Visibility == Visibility.Visible
			select a).ToArray();
		// The dataset table begins on the row right after the Datasets line. num becomes the first
		// row after its data.
		num = PopulateGrid(num, datasetColumns, datasetRows, dateTimeFormat, format);
		// Leaves a blank row before the Statistics heading.
		num++;
		PopulateCell(num, 1, Resources.Statistics);
		SelectCellRange(new Tuple<int, int>(num++, 1), new Tuple<int, int>(1, 1));
		SetFontStyleSelectedCells(FontStyles.Bold);
		ThemedDataGrid statGrid = statisticsWindow.StatGrid;
		// Only columns that have a binding are exported, because PopulateGrid reads each value
		// through that binding's path and converter.
		DataGridBoundColumn[] statColumns = (from a in statGrid.Columns.OfType<DataGridBoundColumn>()
			where a.Binding != null
			orderby a.DisplayIndex
			select a).ToArray();
		StatisticsGridRow[] statRows = (from a in statGrid.Items.Cast<StatisticsGridRow>()
			where a.Visible
			select a).ToArray();
		num = PopulateGrid(num, statColumns, statRows, dateTimeFormat, format);
		AutofitAllColumns();
	}

	/// <summary>
	/// Writes a bold header row at startRowNum and the data rows below it, then returns the row
	/// just after the last data row. With a start of 9 and 3 rows, the header goes on row 9, the
	/// data on rows 10 to 12, and 13 is returned.
	/// </summary>
	private int PopulateGrid(int startRowNum, IEnumerable<DataGridBoundColumn> columns, IEnumerable<object> dataRows, string dtFormat, string dtFormatXl)
	{
		int num4 = default(int);
		int num3 = default(int);
		int num2 = 0;
		int num = 0;
		num3 = startRowNum;
		int rowStart = startRowNum + 1;
		int num5 = columns.Count();
		int num6 = dataRows.Count();
		// Cell values are collected into one rows-by-columns array and written with a single
		// PopulateSelectedCells call.
		object[,] array = new object[num6, num5];
		// Holds the 1-based numbers of columns in which at least one value parses as a date in
		// dtFormat.
		List<int> list = new List<int>();
		foreach (DataGridBoundColumn column in columns)
		{
			PopulateCell(num3, ++num2, column.Header.ToString());
		}
		SelectCellRange(new Tuple<int, int>(num3++, 1), new Tuple<int, int>(1, num5));
		SetFontStyleSelectedCells(FontStyles.Bold);
		FormatSelectedCellsAsDataHeaders();
		foreach (object dataRow in dataRows)
		{
			num4 = 0;
			foreach (DataGridBoundColumn column2 in columns)
			{
				Binding binding = column2.Binding as Binding;
				string path = binding.Path.Path;
				object obj = DataBinder.Eval(dataRow, path, binding.Converter, binding.ConverterParameter);
				string text = obj.ToString();
				// One matching value is enough to date-format the whole column later, and Contains
				// stops a column from being added twice.
				if (DateTime.TryParseExact(text, dtFormat, null, DateTimeStyles.None, out var _) && !list.Contains(num4 + 1))
				{
					list.Add(num4 + 1);
				}
				// TimeSpan values are written as their text, and other values keep their original
				// type.
				if (obj is TimeSpan)
				{
					array[num, num4] = text;
				}
				else
				{
					array[num, num4] = obj;
				}
				num4++;
			}
			num++;
		}
		SelectCellRange(new Tuple<int, int>(num3, 1), new Tuple<int, int>(num6, num5));
		PopulateSelectedCells(array);
		SetHorizontalAlignmentSelectedCells(CellHorizontalAlignment.Left);
		foreach (int item in list)
		{
			// The selection covers only the data rows of that column, starting at rowStart, so the
			// header cell keeps its formatting.
			SelectCellRange(new Tuple<int, int>(rowStart, item), new Tuple<int, int>(num6, 1));
			FormatSelectedCells(dtFormatXl);
		}
		num3 += num6;
		return num3;
	}

	private void FormatDateTimeCell(int row, int column, string format)
	{
		SelectCellRange(new Tuple<int, int>(row, column), new Tuple<int, int>(1, 1));
		FormatSelectedCells(format);
		SetHorizontalAlignmentSelectedCells(CellHorizontalAlignment.Left);
	}

	/// <summary>
	/// Removes the characters &amp;, ?, +, ', \, / and *, fills format with the title and num, and
	/// shortens the title so the result stays within 31 characters. With "{0}" and an empty num, a
	/// 40-character title is cut to its first 31.
	/// </summary>
	private string CleanSheetName(string title, string format, string num)
	{
		string text = title.Replace("&", string.Empty).Replace("?", string.Empty).Replace("+", string.Empty).Replace("'", string.Empty)
			.Replace("\\", string.Empty)
			.Replace("/", string.Empty)
			.Replace("*", string.Empty)
			.Trim();
		string text2 = string.Format(format, text, num).Trim();
		if (text2.Length > 31)
		{
			// Measures the fixed text of the format without the title, so only the title is
			// shortened and num is kept whole.
			string text3 = string.Format(format, string.Empty, num).TrimEnd(Array.Empty<char>());
			int count = 31 - text3.Length;
			string text4 = text.Substring(0, count);
			text2 = string.Format(format, text4, num).Trim();
		}
		return text2;
	}

	/// <summary>
	/// Copies list items into column 0 of data and skips items whose 0-based position is in
	/// indexFilter, keeping the kept rows packed. Items a, b, c, d with filter {1} give rows a, c,
	/// d.
	/// </summary>
	private void PopulateDataArray(object[,] data, IEnumerable<object> list, IEnumerable<int> indexFilter)
	{
		int num = 0;
		int num2 = 0;
		foreach (object item in list)
		{
			if (!indexFilter.Contains(num2++))
			{
				data[num++, 0] = item;
			}
		}
	}

	/// <summary>
	/// Writes one column of data starting at rowStart in blocks of at most 100,000 rows.
	/// data.Length is the row count because the array has one column. Starting at row 8, 250,000
	/// values are written at rows 8, 100,008 and 200,008, in blocks of 100,000, 100,000 and 50,000.
	/// </summary>
	private void PopulateCellsChunkyStyle(int rowStart, int column, object[,] data)
	{
		int i = rowStart;
		int num = 0;
		while (i <= data.Length + rowStart - 1)
		{
			num = Math.Min(data.Length - i + rowStart, 100000);
			SelectCellRange(new Tuple<int, int>(i, column), new Tuple<int, int>(num, 1));
			object[,] array = new object[num, 1];
			for (int j = 0; j < num; j++)
			{
				array[j, 0] = data[i - rowStart + j, 0];
			}
			PopulateSelectedCells(array);
			i += num;
		}
	}

	/// <summary>
	/// The new row is merged across and styled as a marker, and the label goes in column 1 after
	/// the merge.
	/// </summary>
	private void InsertMarkerRow(int row, string label, Color color)
	{
		InsertRow(row);
		SelectRow(row);
		MergeSelectedCells();
		FormatSelectedCellsAsMarkerRow();
		PopulateCell(row, 1, label);
	}
}
