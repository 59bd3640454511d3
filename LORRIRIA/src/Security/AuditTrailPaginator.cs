/*
 * Splits an audit trail table into printable WPF pages by measuring off-screen list views.
 * Properties too wide for one page become column groups, and rows become blocks whose measured
 * heights fit the page height. A page shows one column group; when there is only one group it can
 * show several row blocks side by side. RepaginateAll fills the group start indices, row blocks
 * and per-row heights that DoGetPage reads, and every layout-affecting setter clears the valid
 * flag so the next page count or GetPage call repaginates first. Built pages are cached until the
 * next repagination.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using math = System.Math;
using ObdaLio;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Printing;
using LORRIRIA.Properties;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Security.Audit;

namespace LORRIRIA.Security
{
    public class AuditTrailPaginator : DocumentPaginator, IDisposable
    {
        AuditTrailPrintSource _source;
        List<DocumentPage> pages = new List<DocumentPage>();
        /// <summary>
        /// Row blocks produced by CreateSources, in row order; each covers the rows from its Start
        /// up to the next block's start, and one block fills one list view on a page.
        /// </summary>
        List<NotifyingFakeList<AuditTrailEntry>> sources = new List<NotifyingFakeList<AuditTrailEntry>>();
        /// <summary>
        /// Measured height of every data row, indexed by absolute row number, taken with all
        /// columns present so that every column group splits rows identically.
        /// </summary>
        List<double> rowHeights = new List<double>();
        double rowHeight = 10;
        const double MIN_COLUMN_WIDTH = 20;
        /// <summary>
        /// Captured once at construction, so every page prints the same timestamp even when pages
        /// are built later.
        /// </summary>
        DateTime now = DateTime.Now;
        Typeface Font;
        GlyphTypeface TypeFace;
        int maxAllowedColumns = 6;
        /// <summary>
        /// Index into the source properties of the first column in each column group; its count is
        /// the horizontal page count.
        /// </summary>
        private List<int> columnStartIndices;
        /// <summary>
        /// Number of row blocks placed side by side on one page; forced to 1 when the columns need
        /// more than one group.
        /// </summary>
        private int columnsPerPage;
        /// <summary>
        /// Usable area of the grid panel minus padding, set by FitColumn; UpdateColumnWidths reads
        /// maxWidth, so FitColumn must run before the width cache is first filled.
        /// </summary>
        private double maxHeight;
        private double maxWidth;

        List<GridViewColumn> columns;

        public AuditTrailPaginator(AuditTrailPrintSource source, Size pageSize)
        {
            _source = source;
            // Setting these through their properties also marks the page count invalid, so the
            // first page request repaginates.
            PageSize = pageSize;
            FontSize = 12;
            ColumnMargin = 30;
        }
        private int TotalRows => _source.DataObject.Count;
        #region Properties

        Size _pageSize;
        public sealed override Size PageSize
        {
            get => _pageSize;
            set
            {
                if (_pageSize == value) return;
                _pageSize = value;
                OnPageSizeChanged();
            }
        }
        Thickness _padding;
        public Thickness Padding
        {
            get => _padding;
            set
            {
                if (_padding == value) return;
                _padding = value;
                OnPaddingChanged();
            }
        }

        /// <summary>
        /// Returns a new wrapper on each access.
        /// </summary>
        public override IDocumentPaginatorSource Source => new DocumentPaginatorSource(this);

        double columnMargin;
        private double _ColumnMargin
        {
            get => columnMargin;
            set { columnMargin = value; }
        }
        public double ColumnMargin
        {
            get => _ColumnMargin;
            set
            {
                if (_ColumnMargin == value) return;
                _ColumnMargin = value;
                _isPageCountValid = false;
            }
        }
        bool _isPageCountValid;
        public override bool IsPageCountValid => _isPageCountValid;

        public int PageCountHorizontal
        {
            get
            {
                if (!IsPageCountValid)
                    RepaginateAll();

                return columnStartIndices.Count;
            }

        }
        public int PageCountVertical
        {
            get
            {
                if (!IsPageCountValid)
                    RepaginateAll();

                // Example: 10 row blocks with 3 blocks per page gives ceil(10 / 3.0) = 4 vertical
                // pages.
                return (int)math.Ceiling(sources.Count / (double)columnsPerPage);
            }
        }

        public override int PageCount
        {
            get
            {
                if (!IsPageCountValid)
                    RepaginateAll();

                // Pages run across the column groups first and then down the row blocks; 3 groups
                // and 10 blocks with one block per page give 30 pages.
                return PageCountHorizontal * PageCountVertical;
            }
        }

        public int MaxPageColumns
        {
            get => maxAllowedColumns;
            set
            {
                if (maxAllowedColumns == value) return;
                // Only caps the number of side-by-side blocks when a single column group fits on
                // the page.
                maxAllowedColumns = value;

                _isPageCountValid = false;
            }
        }


        int _FontSize;

        public int FontSize
        {
            get => _FontSize;
            set
            {
                if (_FontSize == value) return;

                _FontSize = value;
                _isPageCountValid = false;
            }
        }
        Dictionary<PropertyDescription, double> _cachedColumnWidths;
        /// <summary>
        /// Filled on first access from every property's measured width and kept after that; the
        /// first access happens inside FitColumn, after PrepareGridElement has set Font and
        /// maxWidth.
        /// </summary>
        private Dictionary<PropertyDescription, double> CachedColumnWidths
        {
            get
            {
                if (_cachedColumnWidths == null)
                {
                    _cachedColumnWidths = new Dictionary<PropertyDescription, double>();
                    UpdateColumnWidths();
                }

                return _cachedColumnWidths;
            }

        }
        #endregion

        Dictionary<int, DocumentPage> _pageCache;

        #region Pagination

        /// <summary>
        /// Recalculates <see cref="PageCountHorizontal"/>.
        /// </summary>
        public void RepaginateAll()
        {
            // All layout state is rebuilt from scratch; when the data is empty, the groups and
            // blocks stay empty and only the valid flag and cache are reset.
            columnStartIndices = new List<int>();
            sources.Clear();
            rowHeights.Clear();

            int startIndex = 0;
            if (_source.DataObject.Count > 0)
            {

                // repaginate for each column group.
                while (startIndex < _source.Properties.Count)
                {
                    columnStartIndices.Add(startIndex);
                    // FitColumn returns the index of the first property that did not fit, which
                    // starts the next group; it throws if not even one column fits, so the loop
                    // always advances.
                    startIndex = FitColumn(startIndex, out columnsPerPage);
                }

                // With several column groups, each page holds a single row block.
                if (columnStartIndices.Count > 1)
                    columnsPerPage = 1;

                else
                    columnsPerPage = (int)math.Min(columnsPerPage, maxAllowedColumns);


                CreateSources();

            }
            _isPageCountValid = true;

            // A fresh cache drops pages built with the previous layout.
            _pageCache = new Dictionary<int, DocumentPage>();
        }
        /// <summary>
        /// Builds new GridViewColumn instances on every call, so each GridView gets its own
        /// columns, in the same order as the source properties.
        /// </summary>
        private void InitializeColumns()
        {
            PropertyDescription desc = default(PropertyDescription);

            columns = new List<GridViewColumn>();

            foreach (var d in _source.Properties)
            {
                desc = d;

                // One specific property gets a wrapping TextBlock template so long text grows the
                // row height instead of being cut off; all others use a plain display binding.
                if (desc.Name.Equals(gb.A(1023763296)))
                {
                    var template = new DataTemplate();

                    var textBlockGrid = new FrameworkElementFactory();
                   
                    FrameworkElementFactory factory = new FrameworkElementFactory(typeof(TextBlock));
                    factory.SetValue(TextBlock.TextWrappingProperty, TextWrapping.WrapWithOverflow);

                    factory.SetBinding(TextBlock.TextProperty, new CultureAwareBinding(desc.Name) { Converter = desc.Converter, StringFormat = desc.StringFormat });
                    textBlockGrid.AppendChild(factory);
                    template.VisualTree = factory;
                    
                    columns.Add(new GridViewColumn()
                    {
                        CellTemplate = template,
                        Header = desc.Heading,
                        Width = CachedColumnWidths[desc]
                    });

                    continue;
                }

                columns.Add(new GridViewColumn()
                {
                    DisplayMemberBinding = new CultureAwareBinding(desc.Name) { Converter = desc.Converter, StringFormat = desc.StringFormat },
                    Header = desc.Heading,
                    Width = CachedColumnWidths[desc]
                });
            }

        }
        /// <summary>
        /// The width is the larger of the widest formatted value and the heading measured in bold
        /// plus 8, so headers are never narrower than their text.
        /// </summary>
        double GetMaxColumnWidth(PropertyDescription property)
        {
            Stopwatch sw = Stopwatch.StartNew();

            var values = property.GetValues(_source.DataObject);

            Console.WriteLine("get max column width: " + property.Heading + " done in: " + sw.ElapsedMilliseconds);

            return math.Max(GetMaxColumnWidth(values, property.StringFormat), 8 + GetStringWidth(property.Heading, FontSize, new Typeface(Font.FontFamily, Font.Style, FontWeights.Bold, Font.Stretch)));
        }


        #endregion

        #region Re pagination
        public override DocumentPage GetPage(int pageNumber)
        {
            if (!_isPageCountValid)
                RepaginateAll();

            // A miss leaves result null, and the page is then built once and stored under its
            // number.
            _pageCache.TryGetValue(pageNumber, out DocumentPage result);

            if (result != null)
                return result;

            _pageCache.Add(pageNumber, DoGetPage(pageNumber));

            return _pageCache[pageNumber];
        }
        #endregion

        #region Grid Helpers

        /// <summary>
        /// Measures and arranges the template at the page size so that layout slots exist for later
        /// size queries, then takes the measuring typeface from its font family.
        /// </summary>
        private AuditTrailTemplate PrepareGridElement()
        {
            AuditTrailTemplate template = new AuditTrailTemplate();
            template.Padding = Padding;

            template.FooterText.Text = " ";
            template.FooterText.UpdateLayout();
            template.Measure(PageSize);
            template.Arrange(new Rect(new Point(0, 0), PageSize));
            Font = new Typeface(template.FontFamily.Source);
            // When no glyph typeface is available, TypeFace stays null and text widths fall back
            // to FormattedText.
            Font.TryGetGlyphTypeface(out TypeFace);
            return template;
        }

        private void UpdateColumnWidths()
        {
            Stopwatch sw = Stopwatch.StartNew();

            // Starts at 2 for the border. Each column is capped at the width still left on the
            // page; one that doesn't fit there starts the next page's group, as CanFitColumns
            // splits them.
            double startWidth = 2;
            double width = 0;
            foreach (var c in _source.Properties.Select(val => new Tuple<PropertyDescription, double>(val, GetMaxColumnWidth(val))).ToList())
            {
                // Example with maxWidth 700 and widths 300, 300, 200: the first two take 300 each
                // (used width reaches 602); 200 exceeds the remaining 98, so the used width resets
                // to 2 and the third column keeps 200.
                if (startWidth > 2 && c.Item2 > maxWidth - startWidth)
                    startWidth = 2;

                // That same wrapping property is stretched to fill all width still left on its
                // page when it is narrower than that.
                if (c.Item1.Name.Equals(gb.A(1023763296)) && c.Item2 < maxWidth - startWidth)
                    width = maxWidth - startWidth;

                else
                    width = math.Min(c.Item2, maxWidth - startWidth);

                // The dictionary is keyed by property description, so each property appears once.
                _cachedColumnWidths.Add(c.Item1, width);
                startWidth += width;
            }

            Console.WriteLine("Cached widths calculated in: " + sw.ElapsedMilliseconds);
        }


        /// <summary>
        /// Forces a fresh layout pass so DesiredSize reflects the columns just added.
        /// </summary>
        private bool CanFit(ListView view, double maxWidth)
        {
            view.InvalidateArrange();
            view.UpdateLayout();

            if (maxWidth < view.DesiredSize.Width)
                return false;

            else
                return true;
        }

        private int CanFitColumns(int colStartIndex, double maxWidth)
        {
            Stopwatch sw = Stopwatch.StartNew();

            // 2 for our border
            double desiredWidth = 2;

            int i;
            for (i = colStartIndex; i < _source.Properties.Count; i++)
            {
                var prop = _source.Properties[i];
                desiredWidth += CachedColumnWidths[prop];

                if (desiredWidth > maxWidth)
                    return i;
            }

            Console.WriteLine("Columns fit in: " + sw.ElapsedMilliseconds);
            return i;
        }

        /// <summary>
        /// Adds columns one at a time from colStartIndex and returns the index of the first one
        /// that makes the view wider than maxWidth, or the property count when all of them fit.
        /// </summary>
        private int CanFitColumns(ListView view, int colStartIndex, double maxWidth)
        {
            Stopwatch sw = Stopwatch.StartNew();

            InitializeColumns();

            int i;
            for (i = colStartIndex; i < _source.Properties.Count; i++)
            {
                var col = columns[i];

                (view.View as GridView).Columns.Add(col);

                if (!CanFit(view, maxWidth))
                    return i;

            }
            Console.WriteLine("Columns fit in: " + sw.ElapsedMilliseconds);
            return i;
        }


        private void GridSetColumns(GridView view, IEnumerable<PropertyDescription> descriptions)
        {
            InitializeColumns();

            // Each description is matched to its column by its position in the source properties.
            foreach (var column in descriptions.Select(d => columns[_source.Properties.IndexOf(d)]))
            {
                
                view.Columns.Add(column);

            }
        }


        private DocumentPage DoGetPage(int page)
        {
            int currentColumn = 0;
            // page / group count selects the row band; multiplied by columnsPerPage it is the
            // index of the first row block on this page. Example: 3 groups, page 7 gives block 2.
            if (columnStartIndices.Count > 0)
                currentColumn = (page / columnStartIndices.Count) * columnsPerPage;

            int minColumn = sources[currentColumn].Start; 

            AuditTrailTemplate gridPanel = PrepareGridElement();


            gridPanel.txtSubtitle.Text = Environment.MachineName + " As " + Secure.CurrentUser.Username;
            gridPanel.txtDate.Text = now.ToString();
            // add our listviews
            for (int i = 0; i < columnsPerPage; i++)
            {
                ListView view = new ListView() { FontSize = FontSize };
                Style s = new Style(typeof(ListViewItem));
                s.Setters.Add(new Setter(Control.VerticalContentAlignmentProperty, VerticalAlignment.Top));

                view.ItemContainerStyle = s;

                GridView grid = new GridView();
                view.View = grid;
                view.SetValue(DockPanel.DockProperty, Dock.Left);
                view.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Hidden);
                view.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Hidden);

                gridPanel.GridPanel.Children.Add(view);

 
                // Views after the first are separated by ColumnMargin, the same gap CalMaxColumns
                // allowed for.
                if(i > 0)
                    view.Margin = new Thickness(ColumnMargin, gridPanel.Margin.Top, gridPanel.Margin.Right, gridPanel.Margin.Bottom);

                // page % group count selects the column group; page 7 with 3 groups gives group 1,
                // so every view on this page shows the same columns.
                int currentPage = page % columnStartIndices.Count;
                int currentStart = columnStartIndices[currentPage];
                int nextColumn = _source.Properties.Count;

                if (currentPage + 1 < columnStartIndices.Count)
                    nextColumn = columnStartIndices[currentPage + 1];

                // The group spans from its start index up to the next group's start, or to the end
                // of the properties for the last group.
                GridSetColumns(grid, _source.Properties.Skip(columnStartIndices[currentPage]).Take(nextColumn - currentStart));

                // A view past the last row block (the last page holds fewer blocks) is hidden.
                if (currentColumn >= sources.Count)
                    view.Visibility = Visibility.Hidden;

                else
                {
                    var source = sources[currentColumn];
                    view.ItemsSource = source;

                    view.UpdateLayout();

                    // Rows get the heights measured across all columns in CreateSources, so each
                    // block keeps the split computed there. rowHeights is indexed by absolute row,
                    // hence source.Start + rowIndex.
                    for (int rowIndex = 0; rowIndex < view.Items.Count; rowIndex++)
                    {
                        var item = (view.ItemContainerGenerator.ContainerFromIndex(rowIndex) as ListViewItem);
                        item.Height = rowHeights[source.Start + rowIndex];
                    }

                    currentColumn++;
                }

            }


            if (columnStartIndices.Count > 1)
                gridPanel.FooterText.Text = string.Format(LORRIRIA.Properties.PrintingRes.PageNumFormatExtended, currentColumn, page % columnStartIndices.Count + 1, PageCountVertical, PageCountHorizontal);



            else
                gridPanel.FooterText.Text = string.Format(LORRIRIA.Properties.PrintingRes.PageNumFormat, page + 1, PageCount);


            gridPanel.UpdateLayout();

            // The whole page is the content box; the bleed box is empty.
            return new DocumentPage(gridPanel, PageSize, new Rect(), new Rect(new Point(0, 0), PageSize));

        }


        private int FitColumn(int startIndex, out int maxAvailableColumns)
        {
            AuditTrailTemplate gridPanel = PrepareGridElement();


            // create list control


            ListView view = new ListView() { FontSize = FontSize };


            GridView grid = new GridView();
            view.View = grid;

            view.SetValue(DockPanel.DockProperty, Dock.Left);

            gridPanel.GridPanel.Children.Add(view);

            // A one-row slice of the data is enough to measure how wide the columns are.
            var source = new NotifyingFakeList<AuditTrailEntry>(_source.DataObject, 0, 1);
            view.ItemsSource = source;


            int startOfColumnIndex = startIndex;


            var gridLayout = LayoutInformation.GetLayoutSlot(gridPanel.GridPanel);

            maxHeight = gridLayout.Height - gridPanel.Padding.Top - gridPanel.Padding.Bottom;
            maxWidth = gridLayout.Width - gridPanel.Padding.Left - gridPanel.Padding.Right;
            // Next, ensure the remaining columns on the page fits
            startOfColumnIndex = CanFitColumns(view, startOfColumnIndex, gridLayout.Width);

            // The view width after fitting is the width of one block, used to count how many
            // blocks fit side by side.
            maxAvailableColumns = CalMaxColumns(gridLayout.Width, view.DesiredSize.Width, ColumnMargin);

            if (startOfColumnIndex == startIndex)
                throw new ArgumentException(ExceptionsRes.UnableToFitPageContents);

            return startOfColumnIndex;
        }

        /// <summary>
        /// n blocks need n × column + (n − 1) × margin ≤ total, which rearranges to this floor.
        /// Example: total 1000, column 300, margin 30 gives floor(1030 / 330) = 3.
        /// </summary>
        private int CalMaxColumns(double totalWidth, double columnWidth, double margin)
        {
            return (int)Math.Floor((totalWidth + margin) / (columnWidth + margin));
        }

        private void CreateSources()
        {
            // create list control
            AuditTrailTemplate gridPanel = PrepareGridElement();


            ListView view = new ListView() { FontSize = FontSize };

            Style s = new Style(typeof(ListViewItem));
            s.Setters.Add(new Setter(Control.VerticalContentAlignmentProperty, VerticalAlignment.Top));
            view.ItemContainerStyle = s;


            GridView grid = new GridView();
            view.View = grid;
            view.SetValue(DockPanel.DockProperty, Dock.Left);
            view.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Hidden);
            view.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Hidden);

            gridPanel.GridPanel.Children.Add(view);




            // Add columns to the gridview
            GridSetColumns(grid, _source.Properties);


            view.UpdateLayout();

            // Turning off item scrolling generates a container for every item, so
            // ContainerFromIndex below finds each row.
            ScrollViewer.SetCanContentScroll(view, false);

            // Measured before items are bound, so this is the height left below the header for
            // rows.
            double heightLeft = LayoutInformation.GetLayoutSlot(view).Height - view.DesiredSize.Height;

            view.ItemsSource = _source.DataObject;
            view.UpdateLayout();

            #region Compute source sizes
            int startRow = 0;
            double calculatedHeight = 0;

            for (int i = 0; i < view.Items.Count; i++)
            {
                ListViewItem o = (view.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem);


                rowHeights.Add(o.ActualHeight);

                calculatedHeight += (o.ActualHeight + o.Margin.Top + o.Margin.Bottom);


                // Once the running height leaves less than one unit, the rows before row i form a
                // block and row i starts the next. Example with 100 left and 40-high rows: rows 0
                // and 1 fit, row 2 reaches 120 and begins the second block.
                if (heightLeft - calculatedHeight < 1)
                {
                    sources.Add(new NotifyingFakeList<AuditTrailEntry>(_source.DataObject, startRow, i));
                    startRow = i;
                    calculatedHeight = o.ActualHeight;
                }
            }

            // The rows left after the last split form the final block.
            if (startRow < view.Items.Count)
                sources.Add(new NotifyingFakeList<AuditTrailEntry>(_source.DataObject, startRow, view.Items.Count));
            #endregion
        }
        #endregion

        #region Helper
        /// <summary>
        /// Gets the maximum column width of the given values.
        /// </summary>
        private double GetMaxColumnWidth(IEnumerable<object> strings, string format)
        {
            Stopwatch sw = Stopwatch.StartNew();

            double width;
            if (TypeFace != null)
            {
                if (format != null)
                    width = strings.Max(a => MeasureTextWidth(string.Format(format, a), FontSize, TypeFace) + 12);

                else
                    width = strings.Max(a => MeasureTextWidth(string.Format(gb.A(1023701246), a), FontSize, TypeFace) + 12);
            }

            else
            {
                if (format != null)
                    width = strings.Max(a => GetStringWidth(string.Format(format, a), FontSize, Font) + 12);

                else
                    width = strings.Max(a => GetStringWidth(string.Format(gb.A(1023701246), a), FontSize, Font) + 12);
            }

            width = math.Max(width, MIN_COLUMN_WIDTH);
            Console.WriteLine("Max COl width derived: " + sw.ElapsedMilliseconds + " " + format);

            return width;
        }

        /// <summary>
        /// FormattedText measures with shaping, used when no glyph typeface is available.
        /// </summary>
        private double GetStringWidth(string s, double fontSize, Typeface typeface)
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // The flow direction follows the current culture.
            FlowDirection flow = Thread.CurrentThread.CurrentCulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;

            
            return new FormattedText(s, culture, flow, typeface, fontSize, Brushes.Black).Width;
        }

        /// <summary>
        /// Sums glyph advance widths, which are fractions of an em, and scales them by the font
        /// size. Characters missing from the glyph map add nothing, and kerning is not applied.
        /// Example: advances 0.5 and 0.55 at size 12 give 12.6.
        /// </summary>
        public static double MeasureTextWidth(string s, double emSize, GlyphTypeface glyphTypeface)
        {
            double width = 0;
            for (int k = 0; k < s.Length; k++)
            {
                char c = s[k];
                if (glyphTypeface.CharacterToGlyphMap.ContainsKey(c))
                {
                    ushort glyphIndex = glyphTypeface.CharacterToGlyphMap[c];
                    width += glyphTypeface.AdvanceWidths[glyphIndex];
                }
            }
            return width * emSize;
        }

        #endregion

        #region Disposing
        public void Dispose()
        {
            OnDispose();
        }
        #endregion





        /// <summary>
        /// Padding changes the usable page area, so the stored layout is invalidated.
        /// </summary>
        protected void OnPaddingChanged()
        {
            _isPageCountValid = false;
        }
        /// <summary>
        /// A new page size changes both the column groups and the row blocks, so the next request
        /// repaginates.
        /// </summary>
        protected void OnPageSizeChanged()
        {
            _isPageCountValid = false;
        }

        protected void OnDispose()
        {
        }
    }
}
