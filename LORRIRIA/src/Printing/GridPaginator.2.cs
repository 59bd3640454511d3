using System;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Threading;

using ObdaLio;
using LORRIRIA.Reports;
using LORRIRIA.Security;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Properties;
using LORRIRIA.Reports.PrintTemplates;
using LORRIRIA.Helper_Classes;
using MTCommon;
using VelleNix.Helpers;
using MTCommon.Extensions;

namespace LORRIRIA.Printing
{
    public abstract partial class GridPaginator<T> : ReportPaginator
    {
        private IGridPrintSource<T> _gridSource;
        private const double MIN_COLUMN_WIDTH = 20;
        private GridPrintTemplate _template;
        private Typeface Font;
        private GlyphTypeface TypeFace;
        private List<int> columnStartIndices;
        private int rowsPerPage;
        private int columnsPerPage;
        private double columnMarginValue;
        private bool _isPageCountValid;
        private double rowHeight = 10;   //arbitrary default value
        private int _FontSize;
        private Dictionary<PropertyDescription, double> _cachedColumnWidths;
        private Dictionary<int, DocumentPage> _pageCache;
        private List<DocumentPage> pages = new List<DocumentPage>();

        //to limit the number of columns printed per page
        private int maxAllowedColumns = 6;

        /// <summary>
        /// Construct an instance of the GridPaginator to paginate the given grid source.
        /// </summary>
        public GridPaginator(MTReport report, Size pageSize, Thickness padding, IGridPrintSource<T> gridSource)
            : base(report, pageSize, padding)
        {
            _gridSource = gridSource;
            FontSize = 12;
            ColumnMargin = 30;
        }

        /// <summary>
        /// how many rows of data you have for printing
        /// </summary>
        private int TotalRows
        {
            get { return _gridSource.DataObject.Count; }
        }

        /// <summary>
        /// Amount of column margin from left and right side of each column
        /// </summary>
        private double _ColumnMargin
        {
            get { return columnMarginValue; }
            set { columnMarginValue = value; }
        }

        /// <summary>
        /// the amount of column margin
        /// </summary>
        public double ColumnMargin
        {
            get { return _ColumnMargin; }
            set
            {
                if (_ColumnMargin == value) return;
                _ColumnMargin = value;
                _isPageCountValid = false;
            }
        }

        public override bool IsPageCountValid
        {
            get { return _isPageCountValid; }
        }

        public int PageCountHorizontal
        {
            get
            {
                if (!IsPageCountValid) RepaginateAll();
                return columnStartIndices.Count;
            }
        }

        public int PageCountVertical
        {
            get
            {
                if (!IsPageCountValid) RepaginateAll();
                // Vertical pages are row blocks of rowsPerPage rows on each of columnsPerPage
                // side-by-side views, so one block holds rowsPerPage * columnsPerPage rows. For
                // example, 250 rows with 2 views of 40 rows gives ceil(250 / 2 / 40) = 4 pages.
                return (int)Math.Ceiling((double)TotalRows / (double)columnsPerPage / rowsPerPage);
            }
        }

        public override int PageCount
        {
            get
            {
                if (!IsPageCountValid) RepaginateAll();
                return PageCountHorizontal * PageCountVertical;
            }
        }

        public int MaxPageColumns
        {
            get { return maxAllowedColumns; }
            set
            {
                if (maxAllowedColumns == value) return;
                maxAllowedColumns = value;
                _isPageCountValid = false;
            }
        }

        public int FontSize
        {
            get { return _FontSize; }
            set
            {
                if (_FontSize == value) return;
                _FontSize = value;
                _cachedColumnWidths = null;
                _isPageCountValid = false;
            }
        }

        /// <summary>
        /// to hold the max width of each column
        /// </summary>
        private Dictionary<PropertyDescription, double> CachedColumnWidths
        {
            get
            {
                if (_cachedColumnWidths == null)
                {
                    _cachedColumnWidths = new Dictionary<PropertyDescription, double>();
                    // Widths are measured on first use, from the data current at that time, and
                    // again after a font size change. Changing the data later does not rebuild
                    // this cache.
                    UpdateColumnWidths();
                }
                return _cachedColumnWidths;
            }
        }

        /// <summary>
        /// determines if the header items should be bold or not
        /// </summary>
        protected virtual bool CanBeBold { get { return false; } }

        /// <summary>
        /// This method must be called if print setup parameters (like grid data) change. This method
        /// is called automatically when any parameters are changed.
        /// Other methods may fail or have incorrect results until this method is called.
        /// </summary>
        public void RepaginateAll()
        {
            _template = PrepareGridElement();

            columnStartIndices = new List<int>();
            int index = 0;

            // With no data rows, columnStartIndices stays empty and rowsPerPage and columnsPerPage
            // keep their earlier values. The page count is still marked valid.
            if (_gridSource.DataObject.Count > 0)
            {
                while (index < _gridSource.Properties.Count)
                {
                    columnStartIndices.Add(index);
                    // FitColumn returns the first property index that did not fit, which becomes
                    // the start of the next column group. It throws if not even one column fits,
                    // so this loop cannot spin without progress.
                    index = FitColumn(index, out columnsPerPage);
                }
                //if number of groups found is more than 1, then fit only one column to print.
                if (columnStartIndices.Count > 1)
                    columnsPerPage = 1;
                else
                    columnsPerPage = Math.Min(columnsPerPage, maxAllowedColumns);

                rowsPerPage = FitRow();
            }

            _isPageCountValid = true;
            // Cached pages are discarded on every repagination because they were laid out with the
            // old sizes.
            _pageCache = new Dictionary<int, DocumentPage>();
        }

        private double GetMaxColumnWidth(PropertyDescription property)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            var strings = property.GetValues(_gridSource.DataObject);
            Console.WriteLine("Collect "+property.Heading+" objects : " + watch.ElapsedMilliseconds.ToString());
            // The column is at least as wide as its bold heading plus 8 units, so the heading is
            // never clipped even when every value is shorter.
            return Math.Max(GetMaxColumnWidth(strings, property.StringFormat), 8 + GetStringWidth(property.Heading, FontSize, new Typeface(Font.FontFamily, Font.Style, FontWeights.Bold, Font.Stretch)));
        }

        /// <summary>
        /// To print the pages as the printer requests
        /// </summary>
        /// <param name="pageNumber">starts with 0</param>
        /// <returns></returns>
        public override DocumentPage GetPage(int pageNumber)
        {
            if (!_isPageCountValid) RepaginateAll();
            return DoGetPage(pageNumber);
        }

        private GridPrintTemplate PrepareGridElement()
        {
            GridPrintTemplate template = new GridPrintTemplate();

            template.Padding = Padding;

            //Do this to get the footer text size
            template.FooterText.Text = "8888888888888888";
            template.FooterText.UpdateLayout();

            // Measure and Arrange give the template its final layout before FitColumn and FitRow
            // read the layout slot of GridPanel.
            template.Measure(PageSize);
            template.Arrange(new Rect(new Point(0, 0), PageSize));

            // Font and TypeFace must be set here before any column width is measured, because
            // GetMaxColumnWidth reads both.
            Font = new Typeface(template.FontFamily.Source);
            Font.TryGetGlyphTypeface(out TypeFace);

            template.HeaderPanel.DataContext = Report;
            return template;
        }

        private void UpdateColumnWidths()
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            // Reoccurring properties are measured along with the paged ones because they repeat on
            // every page. A property that appears in both lists makes Add throw on the duplicate
            // key.
            foreach (var entry in (from val in _gridSource.ReoccurringProperties.Concat(_gridSource.Properties).ToList()
                                   select new Tuple<PropertyDescription, double>(val, GetMaxColumnWidth(val))).ToList())
                _cachedColumnWidths.Add(entry.Item1, entry.Item2);
            Console.WriteLine("UpdateColumnWidth time " + watch.ElapsedMilliseconds.ToString());
        }

        /// <summary>
        /// Check if the current controls can fit in the given size
        /// </summary>
        private bool CanFit(ListView view, double maxWidth)
        {
            view.InvalidateArrange();
            view.UpdateLayout();

            // The check is strict, so a view exactly as wide as maxWidth counts as not fitting.
            return maxWidth > view.DesiredSize.Width;
        }

        private int CanFitColumns(int colStartIndex, double maxWidth)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            // The 2 units at the start act as a small border allowance before the column widths
            // are added.
            double tempMax = 2;

            int i = colStartIndex;
            while (i < _gridSource.Properties.Count)
            {
                PropertyDescription prop = _gridSource.Properties[i];
                tempMax += CachedColumnWidths[prop];
                if (tempMax >= maxWidth)
                    return i;
                i++;
            }

            Console.WriteLine("CanFitColumns time " + watch.ElapsedMilliseconds.ToString());
            return i;
        }

        /// <summary>
        /// Compute how many properties can fit to the given grid based on their DesiredSize.
        /// </summary>
        /// <param name="view">a list view container that holds grid view with columns</param>
        /// <param name="colStartIndex">to check from this property index</param>
        /// <param name="maxWidth">total available width this view can fit in</param>
        /// <returns>number of properties that can fit from colStartIndex</returns>
        private int CanFitColumns(ListView view, int colStartIndex, double maxWidth)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();

            int i = colStartIndex;
            while (i < _gridSource.Properties.Count)
            {
                PropertyDescription prop = _gridSource.Properties[i];
                (view.View as GridView).Columns.Add(
                    new GridViewColumn
                    {
                        DisplayMemberBinding = new CultureAwareBinding(prop.Name) { StringFormat = prop.StringFormat },
                        Header = prop.Heading,
                        Width = CachedColumnWidths[prop]
                    });

                // The column that overflows stays added to the view. The returned index points at
                // it, so it becomes the first column of the next group.
                if (!CanFit(view, maxWidth))
                    return i;
                i++;
            }

            Console.WriteLine("CanFitColumns time " + watch.ElapsedMilliseconds.ToString());
            return i;
        }

        private void GridSetColumns(GridView view, IEnumerable<PropertyDescription> descriptions)
        {
            foreach (var prop in descriptions)
            {
                view.Columns.Add(new GridViewColumn
                {
                    DisplayMemberBinding = new CultureAwareBinding(prop.Name) { StringFormat = prop.StringFormat, Converter = prop.Converter, ConverterParameter = prop.ConverterParameter },
                    Header = prop.Heading,
                    Width = CachedColumnWidths[prop]
                });
            }
        }

        private DocumentPage DoGetPage(int page)
        {
            int startIndex = 0;
            if (columnStartIndices.Count > 0)
                startIndex = (page / columnStartIndices.Count) * rowsPerPage * columnsPerPage;
            // Every page reuses the single template built in RepaginateAll. Its GridPanel is
            // cleared and refilled here, so a DocumentPage returned earlier shares the same
            // visual.
            var context = _template;
            context.GridPanel.DataContext = DataContext;
            context.GridPanel.Children.Clear();
            // The signature and reason fields show only on the first page, and only while security
            // is on. The template is shared across pages, so this has to be reset on every call.
            if (Secure.IsEnabled)
            {
                (context.txtSig).Visibility = (context.txtReason).Visibility = page > 0 ? Visibility.Collapsed : Visibility.Visible;
            }

            for (int j = 0; j < columnsPerPage; j++)
            {
                ListView view = new ListView { FontSize = FontSize };
                GridView gridView = new GridView();
                view.View = gridView;

                //Used to prevent a bug in print pagination when order of headers and columns is reversed.
                DockPanel.SetDock(view, Dock.Left);

                //prevent vertical scroll bar from showing
                ScrollViewer.SetVerticalScrollBarVisibility(view, ScrollBarVisibility.Hidden);
                context.GridPanel.Children.Add(view);

                //create margin between columns
                if (j > 0)
                    view.Margin = new Thickness(ColumnMargin, context.Margin.Top, context.Margin.Right, context.Margin.Bottom);

                GridSetColumns(gridView, _gridSource.ReoccurringProperties);

                // The column group for this page is page modulo the group count. The index of that
                // group and the index of the next one give the slice of Properties shown on this
                // page.
                var colGroup = page % columnStartIndices.Count;
                var index = columnStartIndices[colGroup];
                var lastIndex = _gridSource.Properties.Count;
                if (colGroup + 1 < columnStartIndices.Count) lastIndex = columnStartIndices[colGroup + 1];
                GridSetColumns(gridView, _gridSource.Properties.Skip(columnStartIndices[colGroup]).Take(lastIndex - index));

                // Side-by-side views whose start lies past the data are hidden rather than
                // removed. The remaining views keep their place in the dock order.
                if (startIndex > TotalRows)
                    view.Visibility = Visibility.Hidden;
                else
                {
                    int endIndex = Math.Min(startIndex + rowsPerPage, TotalRows);
                    var range = new NotifyingFakeList<T>(_gridSource.DataObject, startIndex, endIndex);

                    // Each view takes the next rowsPerPage rows, so views on one page read left to
                    // right as consecutive row ranges.
                    startIndex += rowsPerPage;
                    view.ItemsSource = range;
                }
            }

            if (columnStartIndices.Count > 1)
                context.FooterText.Text = string.Format(PrintingRes.PageNumFormatExtended, startIndex / rowsPerPage, page % columnStartIndices.Count + 1, PageCountVertical, PageCountHorizontal);
            else
                context.FooterText.Text = string.Format(PrintingRes.PageNumFormat, page + 1, PageCount);

            context.UpdateLayout();

            return new DocumentPage(context, PageSize, new Rect(), new Rect(new Point(0, 0), PageSize));
        }

        private int FitColumn(int startIndex, out int maxAvailableColumns)
        {
            var context = _template;

            context.GridPanel.Children.Clear();

            ListView view = new ListView() { FontSize = FontSize };
            GridView gridView = new GridView();
            view.View = gridView;


            //Used to prevent a bug in print pagination when order of headers and columns is reversed.
            DockPanel.SetDock(view, Dock.Left);

            context.GridPanel.Children.Add(view);
            // One sample row is enough for the layout to measure real cell widths while columns
            // are tried.
            view.ItemsSource = new NotifyingFakeList<T>(_gridSource.DataObject, 0, 1);

            int columnIndex = startIndex;
            var gridLayout = LayoutInformation.GetLayoutSlot(context.GridPanel);

            GridSetColumns(gridView, _gridSource.ReoccurringProperties);
            columnIndex = CanFitColumns(view, columnIndex, gridLayout.Width);

            // This counts how many copies of the grid fit across, with n views taking n * width +
            // (n - 1) * margin. For example, (700 + 30) / (200 + 30) gives 3.17, which floors to
            // 3.
            maxAvailableColumns = CalMaxColumns(gridLayout.Width, view.DesiredSize.Width, ColumnMargin);
            if (columnIndex == startIndex)
                throw new ArgumentException(ExceptionsRes.UnableToFitPageContents);

            return columnIndex;
        }

        private int CalMaxColumns(double totalWidth, double columnWidth, double margin)
        {
            return (int)(Math.Floor((totalWidth + margin) / (columnWidth + margin)));
        }

        private int FitRow()
        {
            var context = _template;

            context.GridPanel.Children.Clear();

            ListView view = new ListView() { FontSize = FontSize };
            GridView gridView = new GridView();
            view.View = gridView;


            //Used to prevent a bug in print pagination when order of headers and columns is reversed.
            DockPanel.SetDock(view, Dock.Left);

            context.GridPanel.Children.Add(view);

            GridSetColumns(gridView, _gridSource.ReoccurringProperties.Concat(_gridSource.Properties));

            return FitGrid(view);
        }

        private int FitGrid(ItemsControl toFit)
        {
            toFit.UpdateLayout();
            var slot = LayoutInformation.GetLayoutSlot(toFit);

            var availableHeight = slot.Height;

            //find out the default row height by rendering one row as starter
            var defSize = toFit.DesiredSize;
            // The height desired before any items are set covers the header and chrome only.
            // Whatever is left over is the space for rows.
            var availableRowsSpace = availableHeight - defSize.Height;

            toFit.ItemsSource = new NotifyingFakeList<T>(_gridSource.DataObject, 0, 1);
            toFit.UpdateLayout();

            // The height of the first generated row container stands in for every row, so rows
            // that are taller because text wraps will overflow the page.
            rowHeight = ((ListViewItem)toFit.ItemContainerGenerator.ContainerFromIndex(0)).ActualHeight;

            return (int)(availableRowsSpace / rowHeight);
        }

        private double GetMaxColumnWidth(IEnumerable<object> strings, string format)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            GlyphTypeface tempGlyphTypeFace = null;
            var tempTypeFace = CanBeBold ? new Typeface(Font.FontFamily, Font.Style, FontWeights.Bold, Font.Stretch) :
                                           Font;

            // The glyph path is used only when the base font resolved to a GlyphTypeface.
            // Otherwise the slower FormattedText measurement is used.
            if (TypeFace != null) tempTypeFace.TryGetGlyphTypeface(out tempGlyphTypeFace);

            double result;
            if (tempGlyphTypeFace != null)
            {
                // Max throws on an empty sequence. RepaginateAll skips width measurement when
                // there are no rows, but forcing CachedColumnWidths with an empty source would
                // fail here.
                if (format != null) { result = strings.Max(a => GlyphTypeFaceStringLength(a, tempGlyphTypeFace, format)); }
                else { result = strings.Max(a => GlyphTypeFaceStringLength(a, tempGlyphTypeFace, null)); }
            }
            else
            {
                if (format != null) { result = strings.Max(a => TypeFaceStringLength(a, tempTypeFace, format)); }
                else { result = strings.Max(a => TypeFaceStringLength(a, tempTypeFace, null)); }
            }

            // Every column is kept at least MIN_COLUMN_WIDTH wide, even when all its values are
            // empty.
            result = Math.Max(result, MIN_COLUMN_WIDTH);

            Console.WriteLine("GetMaxColumnWidth " + watch.ElapsedMilliseconds.ToString() + " and the format is : " + format);
            return result;
        }

        private double GetStringWidth(string s, double fontSize, Typeface typeface)
        {
            string text = s;
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            FlowDirection direction = Thread.CurrentThread.CurrentCulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            Typeface face = typeface;
            double size = fontSize;
            SolidColorBrush brush = Brushes.Black;
            FormattedText formattedString = new FormattedText(text, culture, direction, face, size, brush);

            return formattedString.Width;
        }

        /// <summary>
        /// Width of a cell's text measured with the glyph typeface, plus the 12 unit cell margin.
        /// A date shown with a year format is formatted by DateTime itself.
        /// </summary>
        private double GlyphTypeFaceStringLength(object value, GlyphTypeface glyphTypeface, string format)
        {
            if (format == null)
                return MeasureTextWidth(string.Format("{0}", value), FontSize, glyphTypeface) + 12;
            return MeasureTextWidth((value is DateTime && format.IndexOf("yyyy", StringComparison.InvariantCultureIgnoreCase) >= 0) ?
                                        ((DateTime)value).ToString(format) : string.Format(format, value), FontSize, glyphTypeface) + 12;
        }

        /// <summary>
        /// Width of a cell's text measured with FormattedText, plus the 12 unit cell margin.
        /// </summary>
        private double TypeFaceStringLength(object value, Typeface typeface, string format)
        {
            if (format == null)
                return GetStringWidth(string.Format("{0}", value), FontSize, typeface) + 12;
            return GetStringWidth((value is DateTime && format.IndexOf("yyyy", StringComparison.InvariantCultureIgnoreCase) >= 0) ?
                                        ((DateTime)value).ToString(format) : string.Format(format, value), FontSize, typeface) + 12;
        }

        private double GetStringHeight(string s, double fontSize, Typeface typeface)
        {
            string text = s;
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            FlowDirection direction = Thread.CurrentThread.CurrentCulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            Typeface face = typeface;
            double size = fontSize;
            SolidColorBrush brush = Brushes.Black;
            FormattedText formattedString = new FormattedText(text, culture, direction, face, size, brush);

            return formattedString.Height;
        }

        public static double MeasureTextWidth(string s, double emSize, GlyphTypeface glyphTypeface)
        {
            //Start of String Width Calculations
            // This is where we will collect the data needed to compute the string width  
            // foreach character in the string 
            double totalw = 0.0;

            // foreach character in the string 
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];

                // Get the glyph index for this glyph character.
                ushort glyphIndex = glyphTypeface.CharacterToGlyphMap[c];

                // the glyphtypeface advance width collection is a list of double that  
                // contains the advance width in device independent units where 1.0 equals the emSize attribute.  
                // The glyphindex is the index into this list for the glyph we are measuring. 
                double w = glyphTypeface.AdvanceWidths[glyphIndex];

                // add this to the total width 
                totalw += w;
            }

            // Advance widths are in em units, so the sum is scaled by emSize. For example, a total
            // of 5.5 at 12 gives 66 device-independent units.
            return totalw * emSize;

        }

        protected override void OnPaddingChanged()
        {
            // Padding and page size change the space available, so the next page request
            // repaginates.
            _isPageCountValid = false;
        }

        protected override void OnPageSizeChanged()
        {
            _isPageCountValid = false;
        }

        protected override void OnDispose()
        {
        }

        public override DocumentPaginator GetPreviewPaginator()
        {
            return new GridPreviewPaginator<T>(this);
        }

        protected virtual object DataContext { get { return null; } }

    }

    public class IconAndTextHolder : NotifyPropertyChangedBase
    {
        private string iconField;
        private string textField;

        /// <summary>
        /// The text to be shown.
        /// </summary>
        public string Text
        {
            get { return textField; }
            set { textField = value; }
        }
        /// <summary>
        /// The XAML Icon as a string.
        /// </summary>
        public string Icon
        {
            get { return iconField; }
            set { iconField = value; }
        }
    }
}
