/*
 * Splits a grid print source into printed pages for a report, breaking the data across pages
 * horizontally by column ranges and vertically by row counts. RepaginateAll builds one shared
 * GridPrintTemplate, measures each property's widest value into a width cache, then lays out trial
 * ListViews on that template to find where column ranges end and how many rows fit. When every
 * column fits on one page, several copies of the grid can sit side by side, each continuing the
 * rows of the one before. GetPage repaginates whenever a setting has cleared the validity flag,
 * then refills the same template with ListViews for the requested page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using MTCommon.Extensions;
using ObdaLio;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Reports.PrintTemplates;
using LORRIRIA.Security;

namespace LORRIRIA.Printing
{
    /// <summary>
    /// Derived types supply the binding context and whether values are measured in bold; page
    /// order, with horizontal slices varying fastest, is decided here.
    /// </summary>
    public abstract class GridPaginator<T> : ReportPaginator
    {
        /// <summary>
        /// Floor applied to each measured data width, so a column of empty or very short values
        /// still gets 20 units.
        /// </summary>
        const double MIN_COLUMN_WIDTH = 20;

        /// <summary>
        /// The data grid that contains the data being printed.
        /// </summary>
        IGridPrintSource<T> _gridSource;

        /// <summary>
        /// List of all pages already paginated.
        /// </summary>
        List<DocumentPage> pages = new List<DocumentPage>();

        /// <summary>
        /// The base element that passed around for each page.
        /// </summary>
        GridPrintTemplate _template;

        /// <summary>
        /// Our typeface for use with unbolded headings
        /// </summary>
        private Typeface Font;

        /// <summary>
        /// The fully parsed typeface, useful for measuring.
        /// </summary>
        private GlyphTypeface TypeFace;

        /// <summary>
        /// Row count of the data source; rows are split into chunks of rowsPerPage per grid.
        /// </summary>
        int TotalRows => _gridSource.DataObject.Count;
        /// <summary>
        /// Index into Properties where each horizontal page begins; its Count is the horizontal
        /// page count, and it stays empty when the source has no rows.
        /// </summary>
        List<int> columnStartIndices;
        /// <summary>
        /// Rows that fit in one grid, as measured by FitRow.
        /// </summary>
        int rowsPerPage;
        /// <summary>
        /// Grids placed side by side on one page; forced to 1 whenever the columns need more than
        /// one horizontal page.
        /// </summary>
        int columnsPerPage;
        /// <summary>
        /// Height of one row; replaced by FitGrid with the measured container height.
        /// </summary>
        double rowHeight = 10;
        /// <summary>
        /// Upper bound on side-by-side grids, exposed as MaxPageColumns.
        /// </summary>
        int maxAllowedColumns = 6;

        /// <summary>
        /// Gets or sets the margin between each column.
        /// </summary>
        public double ColumnMargin { get => _ColumnMargin; set { if (_ColumnMargin == value) return; _ColumnMargin = value; _isPageCountValid = false; } }

        /// <summary>
        /// Gets whether the current page count is valid.
        /// </summary>
        public override bool IsPageCountValid => _isPageCountValid;

        /// <summary>
        /// Gets the total number of pages in the horizontal direction.
        /// </summary>
        public int PageCountHorizontal
        {
            get
            {
                if (!IsPageCountValid)
                    RepaginateAll();

                return columnStartIndices.Count;
            }
        }

        /// <summary>
        /// Gets the total number of pages in the vertical direction.
        /// </summary>
        public int PageCountVertical
        {
            get
            {
                if (!IsPageCountValid)
                    RepaginateAll();
                // Each page holds columnsPerPage grids of rowsPerPage rows, so with 250 rows, 2
                // grids and 40 rows the result is ceil(250 / 2 / 40) = ceil(3.125) = 4.
                return (int)Math.Ceiling((double)TotalRows / (double)columnsPerPage / rowsPerPage);
            }
        }

        /// <summary>
        /// Gets the total number of document pages for this paginator.
        /// </summary>
        public override int PageCount
        {
            get
            {
                if (!IsPageCountValid)
                    RepaginateAll();
                // Each vertical step has one page per horizontal slice; with no rows the
                // horizontal count is 0, so this product is 0.
                return PageCountHorizontal * PageCountVertical;
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of grid columns a page shall have.
        /// </summary>
        public int MaxPageColumns { get => maxAllowedColumns; set { if (maxAllowedColumns == value) return; maxAllowedColumns = value; _isPageCountValid = false; } }

        /// <summary>
        /// A size change clears both the width cache and the pagination, since measured widths
        /// scale with the font size.
        /// </summary>
        public int FontSize { get => _FontSize; set { if (_FontSize == value) return; _FontSize = value; _cachedColumnWidths = null; _isPageCountValid = false; } }

        /// <summary>
        /// Gets the cached column widths dictionary, 
        /// </summary>
        Dictionary<PropertyDescription, double> CachedColumnWidths { get { if (_cachedColumnWidths == null) { _cachedColumnWidths = new Dictionary<PropertyDescription, double>(); UpdateColumnWidths(); } return _cachedColumnWidths; } }
        /// <summary>
        /// Stores straight into columnMarginValue; the public ColumnMargin adds the change check
        /// and the invalidation.
        /// </summary>
        double _ColumnMargin { get => columnMarginValue; set => columnMarginValue = value; }
        /// <summary>
        /// False until RepaginateAll runs; cleared by changes to ColumnMargin, MaxPageColumns,
        /// FontSize, padding and page size.
        /// </summary>
        bool _isPageCountValid;
        int _FontSize;
        /// <summary>
        /// Built lazily by CachedColumnWidths through UpdateColumnWidths, which reads Font, so
        /// PrepareGridElement must have run first; only a FontSize change clears it, repagination
        /// does not.
        /// </summary>
        Dictionary<PropertyDescription, double> _cachedColumnWidths;
        /// <summary>
        /// Replaced with an empty dictionary on every repagination.
        /// </summary>
        Dictionary<int, DocumentPage> _pageCache;
        double columnMarginValue;

        /// <summary>
        /// Gets the binding context to use to build grid data on pages, if any.
        /// </summary>
        protected virtual object DataContext => null;
        /// <summary>
        /// When true, data values are measured in the bold variant of Font, giving wider columns.
        /// </summary>
        protected virtual bool CanBeBold => false;

        /// <summary>
        /// Setting FontSize and ColumnMargin through their setters leaves the pagination flagged
        /// invalid, so the first page request repaginates.
        /// </summary>
        public GridPaginator(MTReport report, Size pageSize, Thickness padding, IGridPrintSource<T> gridSource) : base(report, pageSize, padding)
        {
            _gridSource = gridSource;
            FontSize = 12;
            ColumnMargin = 30;
        }

        /// <summary>
        /// Repaginates all grid pages, updating the count of pages.
        /// </summary>
        public void RepaginateAll()
        {
            // The template must be rebuilt first: it sets Font and TypeFace, which the width cache
            // reads during FitColumn.
            _template = PrepareGridElement();

            // Clear the cached page sizes and reset the column start indices.
            columnStartIndices = new List<int>();
            int startIndex = 0;

            // With no rows no breaks are computed, leaving columnStartIndices empty and PageCount
            // zero.
            if (_gridSource.DataObject.Count > 0)
            {
                // Determine the horizontal page breaks.
                while (startIndex < _gridSource.Properties.Count)
                {
                    // Each pass records a slice start and asks FitColumn where the next slice
                    // begins; FitColumn throws when not even one column fits, so the loop always
                    // advances or ends.
                    columnStartIndices.Add(startIndex);
                    // The out value is overwritten on every pass, so only the last slice's count
                    // survives.
                    startIndex = FitColumn(startIndex, out columnsPerPage);
                }


                // Several horizontal slices mean the grid is already wider than a page, so no
                // side-by-side copies can fit.
                if (columnStartIndices.Count > 1)
                    columnsPerPage = 1;
                else
                    columnsPerPage = Math.Min(columnsPerPage, maxAllowedColumns);

                // Determine the vertical page breaks.
                rowsPerPage = FitRow();
            }

            // Mark the page cache as valid and clear the page cache.
            _isPageCountValid = true;
            _pageCache = new Dictionary<int, DocumentPage>();
        }

        /// <summary>
        /// Column width is the larger of the widest formatted value and the heading measured in
        /// bold plus 8; values up to 64 with a heading of 70 give max(64, 78) = 78.
        /// </summary>
        private double GetMaxColumnWidth(PropertyDescription property)
        {
            Stopwatch sw = Stopwatch.StartNew();
            // Collects this property's values from the whole data source; the Console line reports
            // how long that took.
            var d = property.GetValues(_gridSource.DataObject);
            Console.WriteLine("value getting" + property.Heading + " " + sw.ElapsedMilliseconds);
            return Math.Max(GetMaxColumnWidth(d, property.StringFormat),
                                                8 + GetStringWidth(property.Heading, FontSize, new Typeface(Font.FontFamily, Font.Style, FontWeights.Bold, Font.Stretch)) /*This is used for header so we give it a bold font*/);
        }

        /// <summary>
        /// Gets the specified document page.
        /// </summary>
        /// <param name="pageNumber">Index of the document page to obtain.</param>
        /// <returns></returns>
        public override DocumentPage GetPage(int pageNumber)
        {
            // Every request repaginates first if a setting change invalidated the layout.
            if (!_isPageCountValid)
                RepaginateAll();

            return DoGetPage(pageNumber);
        }

        //All of these values will not change between page calls, so we store it to avoid unneeded recalculations
        GridPrintTemplate PrepareGridElement()
        {
            // The footer gets the page-number format with empty arguments so its text takes space
            // before the template is measured and arranged at full page size; the GridPanel's
            // layout slot then gives the room left for grids.
            var template = new GridPrintTemplate();

            template.Padding = this.Padding;
            template.FooterText.Text = string.Format(PrintingRes.PageNumFormat, "", "");
            template.FooterText.UpdateLayout();

            template.Measure(PageSize);
            template.Arrange(new Rect(new Point(), PageSize));

            // Font follows the template's font family; TypeFace stays null when no glyph typeface
            // is available, which switches width measuring to FormattedText.
            Font = new Typeface(template.FontFamily.Source);
            Font.TryGetGlyphTypeface(out TypeFace);

            // The header panel binds to the report being printed.
            template.HeaderPanel.DataContext = Report;
            return template;
        }

        /// <summary>
        /// Measures every recurring and regular property once and stores the widths; a property
        /// present in both lists would be added twice, and Dictionary.Add throws on a duplicate
        /// key.
        /// </summary>
        void UpdateColumnWidths()
        {
            Stopwatch sw = Stopwatch.StartNew();
            //List required to support enumerable updates
            foreach (var d in new List<Tuple<PropertyDescription, double>>(_gridSource.ReoccurringProperties.Concat(_gridSource.Properties).ToList()
                                                                                     .Select(val => new Tuple<PropertyDescription, double>(val, GetMaxColumnWidth(val)))))
                _cachedColumnWidths.Add(d.Item1, d.Item2);
            Console.WriteLine("BIGSW stop " + sw.ElapsedMilliseconds);
        }

        /// <summary>
        /// Forces a fresh layout pass so DesiredSize reflects columns just added; the grid fits
        /// only if it is strictly narrower than maxWidth.
        /// </summary>
        private bool CanFit(ListView view, double maxWidth)
        {
            view.InvalidateArrange();
            view.UpdateLayout();
            if (maxWidth > view.DesiredSize.Width)
                return true;

            return false;
        }

        /// <summary>
        /// Estimates a slice from cached widths alone, without layout: starting at 2, widths are
        /// summed until the total reaches maxWidth and that index is returned. Widths 100, 150, 200
        /// against 300 give totals 102, 252, 452 and index 2. Recurring property widths are not
        /// counted.
        /// </summary>
        private int CanFitColumns(int colStartIndex, double maxWidth)
        {
            Stopwatch sw = Stopwatch.StartNew();
            double totalWidth = 2; //WPF inserts hidden 1px column at the end sideways scrolls, we account for that by default.

            for (int i = colStartIndex; i < _gridSource.Properties.Count; i++)
            {
                var p = _gridSource.Properties[i];
                totalWidth += CachedColumnWidths[p];
                if (totalWidth >= maxWidth)
                    return i;
            }

            Console.WriteLine("Canfit " + sw.ElapsedMilliseconds);
            return _gridSource.Properties.Count;
        }

        /// <summary>
        /// Adds columns one at a time to the live view and lays out after each; returns the first
        /// index that overflows, which stays in the view, or Properties.Count if every column fits.
        /// </summary>
        private int CanFitColumns(ListView view, int colStartIndex, double maxWidth)
        {
            Stopwatch sw = Stopwatch.StartNew();
            for (int i = colStartIndex; i < _gridSource.Properties.Count; i++)
            {
                var p = _gridSource.Properties[i];
                var column = new GridViewColumn()
                {
                    DisplayMemberBinding = new CultureAwareBinding(p.Name) { StringFormat = p.StringFormat },
                    Header = p.Heading,
                    Width = CachedColumnWidths[p]
                };

                (view.View as GridView).Columns.Add(column);

                if (!CanFit(view, maxWidth))
                    return i;
            }

            Console.WriteLine("Canfit " + sw.ElapsedMilliseconds);
            return _gridSource.Properties.Count;
        }

        /// <summary>
        /// Columns get fixed widths from the cache rather than auto sizing; each binding applies
        /// the property's format, converter and converter parameter.
        /// </summary>
        private void GridSetColumns(GridView view, IEnumerable<PropertyDescription> descriptions)
        {
            foreach (var p in descriptions)
            {
                var column = new GridViewColumn()
                {
                    DisplayMemberBinding = new CultureAwareBinding(p.Name) { StringFormat = p.StringFormat, Converter = p.Converter, ConverterParameter = p.ConverterParameter },
                    Header = p.Heading,
                    Width = CachedColumnWidths[p]
                };

                view.Columns.Add(column);
            }
        }

        //Contains optimizations that require no rendering, outside of fixed element width bounds.
        private DocumentPage DoGetPage(int page)
        {
            // Pages run across horizontal slices first: page / slice count is the vertical step,
            // page % slice count the slice. With 3 slices, 40 rows and 1 grid per page, page 7
            // starts at row 80 and shows slice 1.
            int currentRow = 0;
            if (columnStartIndices.Count > 0)
                currentRow = (page / columnStartIndices.Count) * rowsPerPage * columnsPerPage;

            // The same template instance serves every page, so its GridPanel is emptied and
            // rebuilt here; a page returned earlier shares this visual.
            var pageElement = _template;
            pageElement.GridPanel.DataContext = DataContext;
            pageElement.GridPanel.Children.Clear();

            // Signature and reason text are shown only on the first page.
            if (Secure.IsEnabled)
            {
                var v = page > 0 ? Visibility.Collapsed : Visibility.Visible;
                pageElement.txtSig.Visibility = v;
                pageElement.txtReason.Visibility = v;
            }

            for (int i = 0; i < columnsPerPage; i++)
            {
                var listView = new ListView() { FontSize = FontSize };
                var view = new GridView();
                listView.View = view;
                DockPanel.SetDock(listView, Dock.Left);
                ScrollViewer.SetVerticalScrollBarVisibility(listView, ScrollBarVisibility.Hidden);
                pageElement.GridPanel.Children.Add(listView);

                // Grids after the first are pushed right by ColumnMargin, keeping the template's
                // other margins.
                if (i > 0)
                    listView.Margin = new Thickness(ColumnMargin, pageElement.Margin.Top, pageElement.Margin.Right, pageElement.Margin.Bottom);

                // Recurring properties repeat at the left of every grid, followed by the current
                // slice's columns up to the next slice start or the end.
                GridSetColumns(view, _gridSource.ReoccurringProperties);
                int first = page % columnStartIndices.Count;
                int start = columnStartIndices[first];
                int end = _gridSource.Properties.Count;
                if ((first + 1) < columnStartIndices.Count)
                    end = columnStartIndices[first + 1];
                GridSetColumns(view, _gridSource.Properties.Skip(columnStartIndices[first]).Take(end - start));

                // A grid starting past the last row is hidden; otherwise it shows rows currentRow
                // to min(currentRow + rowsPerPage, TotalRows), and the next grid continues after
                // them.
                if (currentRow > TotalRows)
                    listView.Visibility = Visibility.Hidden;
                else
                {
                    int end2 = Math.Min(currentRow + rowsPerPage, TotalRows);
                    var dataObject = new NotifyingFakeList<T>(_gridSource.DataObject, currentRow, end2);
                    currentRow += rowsPerPage;
                    listView.ItemsSource = dataObject;
                }
            }

            // With several slices, columnsPerPage is 1 and currentRow has advanced once, so
            // currentRow / rowsPerPage is the 1-based vertical page: page 7 above ends at row 120,
            // giving 3, shown with slice number 2.
            if (columnStartIndices.Count > 1)
                pageElement.FooterText.Text =
                    string.Format(PrintingRes.PageNumFormatExtended,
                    currentRow / rowsPerPage,
                    (page % columnStartIndices.Count) + 1,
                    PageCountVertical,
                    PageCountHorizontal);
            else
                pageElement.FooterText.Text =
                    string.Format(PrintingRes.PageNumFormat,
                    page + 1,
                    PageCount);

            // Final layout so the returned page reflects the new children; the content box covers
            // the whole page.
            pageElement.UpdateLayout();
            return new DocumentPage(pageElement, PageSize, new Rect(), new Rect(new Point(), PageSize));
        }

        /// <summary>
        /// Lays out a trial grid on the template, adds the recurring columns, then slice columns
        /// from startIndex until one overflows the GridPanel's slot width; returns the next slice
        /// start.
        /// </summary>
        private int FitColumn(int startIndex, out int maxAvailableColumns)
        {
            GridPrintTemplate template = _template;
            template.GridPanel.Children.Clear();
            ListView listView = new ListView() { FontSize = FontSize };
            GridView view = new GridView();
            listView.View = view;
            DockPanel.SetDock(listView, Dock.Left);
            template.GridPanel.Children.Add(listView);

            // Bounds 0 and 1 give the trial grid a single data row, so the layout includes a row
            // and not just headers.
            NotifyingFakeList<T> dataObject = new NotifyingFakeList<T>(_gridSource.DataObject, 0, 1);
            listView.ItemsSource = dataObject;

            //Fitting time: Let's create all available columns until no more fit.
            int start = startIndex;

            var renderSlotSize = LayoutInformation.GetLayoutSlot(template.GridPanel);

            GridSetColumns(view, _gridSource.ReoccurringProperties);
            start = CanFitColumns(listView, start, renderSlotSize.Width);
            // How many copies of the resulting grid fit across the slot; it matters only when the
            // whole grid fits on one page.
            maxAvailableColumns = CalMaxColumns(renderSlotSize.Width, listView.DesiredSize.Width, ColumnMargin);

            //If we haven't moved from our start, then our page is empty and has nothing that can be done. That's an exception
            if (start == startIndex)
                throw new ArgumentException(ExceptionsRes.UnableToFitPageContents);

            return start;
        }

        /// <summary>
        /// Each grid costs its width plus one margin, and adding one margin to the total accounts
        /// for n grids with n - 1 gaps: slot 700, grid 200, margin 30 give floor(730 / 230) = 3, as
        /// 3 × 200 + 2 × 30 = 660.
        /// </summary>
        private int CalMaxColumns(double totalWidth, double columnWidth, double margin)
        {
            return (int)Math.Floor((totalWidth + margin) / (columnWidth + margin));
        }

        /// <summary>
        /// Builds a grid with every recurring and regular column and measures how many rows of it
        /// fit the GridPanel height.
        /// </summary>
        private int FitRow()
        {
            GridPrintTemplate template = _template;
            template.GridPanel.Children.Clear();
            ListView listView = new ListView() { FontSize = FontSize };
            GridView view = new GridView();
            listView.View = view;
            DockPanel.SetDock(listView, Dock.Left);
            template.GridPanel.Children.Add(listView);

            GridSetColumns(view, _gridSource.ReoccurringProperties.Concat(_gridSource.Properties));

            int count = FitGrid(listView);
            return count;
        }

        private int FitGrid(ItemsControl toFit)
        {
            // The first layout has columns but no items, so DesiredSize is the header height and
            // the rest of the slot height is left for rows.
            toFit.UpdateLayout();
            Rect renderSlotSize = LayoutInformation.GetLayoutSlot(toFit);
            double maxHeight = renderSlotSize.Height;

            Size currDesired = toFit.DesiredSize;

            double availableHeight = maxHeight - currDesired.Height;
            NotifyingFakeList<T> dataObject = new NotifyingFakeList<T>(_gridSource.DataObject, 0, 1);
            toFit.ItemsSource = dataObject;

            // One row is then generated and its container height taken as rowHeight; a 600 slot,
            // 30 header and 19 per row give (600 - 30) / 19 = 30 rows.
            toFit.UpdateLayout();
            rowHeight = (toFit.ItemContainerGenerator.ContainerFromIndex(0) as ListViewItem).ActualHeight;
            var can_fit = (availableHeight / rowHeight);
            return (int)can_fit;
        }

        //Circumvents WPF column sizing being too small; does so in the odd case where column margin AND padding is almost the same.
        private double GetMaxColumnWidth(IEnumerable<object> strings, string format)
        {
            Stopwatch sw = Stopwatch.StartNew();
            GlyphTypeface tempGlyphTypeFace = null;
            // CanBeBold picks the bold variant; a glyph typeface is looked up only when the
            // regular font had one.
            Typeface tempTypeFace = CanBeBold ? new Typeface(Font.FontFamily, Font.Style, FontWeights.Bold, Font.Stretch) : Font;
            if (TypeFace != null)
                tempTypeFace.TryGetGlyphTypeface(out tempGlyphTypeFace);
            // Enumerable.Max throws on an empty sequence, so at least one value is needed.
            double result;
            if (tempGlyphTypeFace != null)
            {
                // A DateTime with a format containing yyyy in any case is formatted by
                // DateTime.ToString(format); every other value goes through string.Format, so
                // there the format acts as a composite format. Each width gets 12 added.
                if (format != null)
                {
                    //Workaround that is required since simple trim is inconsistent between DateTime, and we want to be accurate as possible.
                    result = strings.Max(a => (MeasureTextWidth((a is DateTime && format.Contains("yyyy", StringComparison.InvariantCultureIgnoreCase)) ?
                                                ((DateTime)a).ToString(format) : string.Format(format, a), FontSize, tempGlyphTypeFace)) + 12);
                }
                else
                {
                    result = strings.Max(a => (MeasureTextWidth(string.Format("{0}", a), FontSize, tempGlyphTypeFace)) + 12);
                }
            }
            else
            {
                // Without a glyph typeface, FormattedText measures the same strings instead.
                if (format != null)
                    result = strings.Max(a => GetStringWidth((a is DateTime && format.Contains("yyyy", StringComparison.InvariantCultureIgnoreCase)) ?
                                                ((DateTime)a).ToString(format) : string.Format(format, a), FontSize, tempTypeFace) + 12);
                else
                    result = strings.Max(a => GetStringWidth(string.Format("{0}", a), FontSize, tempTypeFace) + 12);
            }
            result = Math.Max(result, MIN_COLUMN_WIDTH);
            Console.WriteLine("Bigcalc " + sw.ElapsedMilliseconds + " === " + format);
            return result;
        }

        //Get the string width, Severely inaccurate, so use it for inital calcs only.
        private double GetStringWidth(string s, double fontSize, Typeface typeface)
        {
            // Width comes from a FormattedText laid out in the current culture, right to left when
            // that culture reads that way.
            return new FormattedText(s,
                                     Thread.CurrentThread.CurrentCulture,
                                     Thread.CurrentThread.CurrentCulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight,
                                     typeface,
                                     fontSize,
                                     Brushes.Black).Width;
        }

        //Get the string height, Severely inaccurate, so use it for inital calcs only.
        private double GetStringHeight(string s, double fontSize, Typeface typeface)
        {
            // Same construction as GetStringWidth, returning the height.
            return new FormattedText(s,
                                     Thread.CurrentThread.CurrentCulture,
                                     Thread.CurrentThread.CurrentCulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight,
                                     typeface,
                                     fontSize,
                                     Brushes.Black).Height;
        }

        /// <summary>
        /// Sums the advance widths of each character's glyph, in em units, and scales by emSize
        /// with no kerning: advances 0.5 and 0.55 at size 12 give 12.6. A character missing from
        /// CharacterToGlyphMap throws KeyNotFoundException.
        /// </summary>
        public static double MeasureTextWidth(string s, double emSize, GlyphTypeface glyphTypeface)
        {
            var wc = 0.0;
            for (int i = 0; i < s.Length; ++i)
            {
                var ch = s[i];
                var gi = glyphTypeface.CharacterToGlyphMap[ch];
                var wid = glyphTypeface.AdvanceWidths[gi];
                wc += wid;
            }
            return wc * emSize;
        }

        /// <summary>
        /// Padding changes the space for grids, so pagination is recomputed on the next request.
        /// </summary>
        protected override void OnPaddingChanged()
        {
            _isPageCountValid = false;
        }

        /// <summary>
        /// A new page size changes the slot widths and heights, so pagination is recomputed on the
        /// next request.
        /// </summary>
        protected override void OnPageSizeChanged()
        {
            _isPageCountValid = false;
        }

        protected override void OnDispose()
        {
            // Don't put anything here.
        }

        /// <summary>
        /// The preview wraps this paginator in a WPFPagePaginator of the same item type.
        /// </summary>
        public override DocumentPaginator GetPreviewPaginator()
        {
            return new WPFPagePaginator<T>(this);
        }
    }
}
