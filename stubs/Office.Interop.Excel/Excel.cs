// Stand-in for Microsoft.Office.Interop.Excel (the COM interop types of an installed Excel), which no
// registry here serves. As in the real interop assembly these are interfaces only: the program makes the
// application itself from Excel's class id, which fails where no Excel is installed, and nothing here
// pretends to be Excel. Only the members the program's Excel export calls; the enum values are Excel's.
using System.Collections;

namespace Microsoft.Office.Interop.Excel
{
    public interface Application
    {
        bool Visible { get; set; }

        bool UserControl { get; set; }

        bool DisplayAlerts { get; set; }

        bool Interactive { get; set; }

        bool ScreenUpdating { get; set; }

        Workbooks Workbooks { get; }

        Sheets Worksheets { get; }

        Window ActiveWindow { get; }

        void Quit();
    }

    public interface Workbooks : IEnumerable
    {
        Workbook Add(object Template = null);
    }

    public interface Workbook
    {
        Sheets Worksheets { get; }

        Charts Charts { get; }

        bool Saved { get; set; }

        void SaveAs(object Filename, object FileFormat);

        void Close();
    }

    /// <summary>The sheets of a workbook, numbered from 1.</summary>
    public interface Sheets : IEnumerable
    {
        int Count { get; }

        Worksheet this[object Index] { get; }

        Worksheet Add();
    }

    public interface Charts : IEnumerable
    {
        Chart Add(object Before = null);
    }

    public interface _Worksheet
    {
        string Name { get; set; }

        Range Cells { get; }

        Range Columns { get; }

        /// <summary>The cells at an address such as "A1" or "A1:B7".</summary>
        Range this[string Address] { get; }

        void Activate();

        void Delete();

        void Move(object Before = null, object After = null);
    }

    public interface Worksheet : _Worksheet
    {
    }

    public interface Range : IEnumerable
    {
        Application Application { get; }

        /// <summary>The cell at row and column, counted from 1 within this range.</summary>
        Range this[object RowIndex, object ColumnIndex] { get; }

        object Value { get; set; }

        object Value2 { get; set; }

        Range EntireRow { get; }

        RangeOffset Offset { get; }

        object HorizontalAlignment { get; set; }

        object NumberFormat { get; set; }

        Font Font { get; }

        Interior Interior { get; }

        Borders Borders { get; }

        Range Resize(object RowSize, object ColumnSize);

        object AddComment(object Text);

        object Insert(object Shift, object CopyOrigin);

        void Merge(object Across = null);

        object Select();

        object AutoFit();
    }

    /// <summary>Range.Offset[rowOffset, columnOffset]: the range moved by that many rows and columns.</summary>
    public interface RangeOffset
    {
        Range this[object RowOffset, object ColumnOffset] { get; }
    }

    public interface Font
    {
        object Bold { get; set; }

        object Italic { get; set; }

        object Underline { get; set; }

        object Size { get; set; }
    }

    public interface Interior
    {
        object Color { get; set; }
    }

    public interface Borders
    {
        Border this[XlBordersIndex Index] { get; }
    }

    public interface Border
    {
        object Weight { get; set; }

        object LineStyle { get; set; }
    }

    public interface Window
    {
        XlWindowView View { get; set; }

        bool FreezePanes { get; set; }
    }

    public interface _Chart
    {
        Axis Axes(object Type, XlAxisGroup AxisGroup);

        SeriesCollection SeriesCollection();
    }

    public interface Chart : _Chart
    {
        string Name { get; set; }

        bool HasTitle { get; set; }

        bool HasLegend { get; set; }

        bool HasDataTable { get; set; }

        bool SizeWithWindow { get; set; }

        XlChartType ChartType { get; set; }

        ChartTitle ChartTitle { get; }

        Legend Legend { get; }

        void Refresh();

        void Activate();
    }

    public interface ChartTitle
    {
        string Text { get; set; }

        Font Font { get; }
    }

    public interface Legend
    {
        Font Font { get; }
    }

    public interface Axis
    {
        bool HasTitle { get; set; }

        AxisTitle AxisTitle { get; }

        TickLabels TickLabels { get; }

        XlTickLabelPosition TickLabelPosition { get; set; }
    }

    public interface AxisTitle
    {
        string Caption { get; set; }

        Font Font { get; }
    }

    public interface TickLabels
    {
        XlTickLabelOrientation Orientation { get; set; }

        object NumberFormat { get; set; }

        Font Font { get; }
    }

    public interface SeriesCollection : IEnumerable
    {
        int Count { get; }

        /// <summary>The series numbered index, from 1.</summary>
        Series Item(object Index);

        Series NewSeries();
    }

    public interface Series
    {
        object Delete();

        string Name { get; set; }

        object Values { get; set; }

        object XValues { get; set; }
    }

    public enum XlHAlign
    {
        xlHAlignGeneral = 1,
        xlHAlignCenter = -4108,
        xlHAlignLeft = -4131,
        xlHAlignRight = -4152,
    }

    public enum XlBordersIndex
    {
        xlEdgeBottom = 9,
    }

    public enum XlBorderWeight
    {
        xlMedium = -4138,
    }

    public enum XlLineStyle
    {
        xlContinuous = 1,
    }

    public enum XlInsertShiftDirection
    {
        xlShiftDown = -4121,
    }

    public enum XlWindowView
    {
        xlNormalView = 1,
    }

    public enum XlChartType
    {
        xlXYScatterLines = 74,
    }

    public enum XlAxisType
    {
        xlCategory = 1,
        xlValue = 2,
    }

    public enum XlAxisGroup
    {
        xlPrimary = 1,
    }

    /// <summary>Tick label orientation; a number from -90 to 90 is an angle in degrees.</summary>
    public enum XlTickLabelOrientation
    {
        xlTickLabelOrientationAutomatic = -4105,
    }

    public enum XlTickLabelPosition
    {
        xlTickLabelPositionLow = -4134,
    }

    public enum XlFileFormat
    {
        xlOpenXMLWorkbook = 51,
    }
}
