/*
 * Splits a statistics report into printed pages: a summary on the first page, then a dataset table
 * and a statistics table. Rows of each table flow down the page in one or more lists placed side
 * by side, and columns that are too wide for one page spill onto extra horizontal pages.
 * Repaginate measures column widths and row heights in a live StatisticsPrintTemplate. It records
 * each page as an MTStatisticsPrintViewModel holding row slices and visibility flags, then numbers
 * the pages. GetPage later rebuilds the grids of one recorded page in a single reused template.
 * Changes to font size, column margin, padding or page size clear the page-count flag, so the next
 * PageCount, FirstPageWithStatistics or GetPage call repaginates.
 */
using MTCommon.Extensions;
using ObdaLio;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Reports.PrintTemplates;
using LORRIRIA.Reports.Statistics;
using LORRIRIA.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

namespace LORRIRIA.Printing
{
    public class MTStatisticsPaginator : ReportPaginator
    {
        /// <summary>
        /// Template used for measuring during Repaginate. Afterwards it is replaced by a fresh one
        /// that GetPage fills and returns for every page.
        /// </summary>
        private StatisticsPrintTemplate _template;

        private IGridPrintSource<StatisticsGridRow> _statisticsGridSource;

        private IGridPrintSource<DatasetSummaryVM> _datasetGridSource;

        /// <summary>
        /// One entry per emitted page, in print order. GetPage indexes this list directly with its
        /// zero-based page number.
        /// </summary>
        private List<MTStatisticsPrintViewModel> _pageViewModels = new List<MTStatisticsPrintViewModel>();

        /// <summary>
        /// The first index into the dataset source's Properties for each horizontal page's column
        /// group. Its Count is the number of horizontal pages the dataset table needs, and it is
        /// empty when the dataset has no rows.
        /// </summary>
        private List<int> _datasetStartIndices = new List<int>();

        /// <summary>
        /// How many row lists fit side by side in the dataset panel. It is forced to 1 when the
        /// columns need more than one horizontal page, and it is 0 when there are no rows.
        /// </summary>
        private int _datasetColumnsPerPage;

        /// <summary>
        /// Height of one measured dataset row. It divides the free page height to get rows per
        /// list.
        /// </summary>
        private double _datasetGridRowHeight;

        private double rowHeight = 10;

        private Dictionary<PropertyDescription, double> _cachedDatasetColumnWidths;

        private List<NotifyingFakeList<DatasetSummaryVM>> _datasetSources;

        private List<NotifyingFakeList<StatisticsGridRow>> _statsSource;

        /// <summary>
        /// Same meaning as _datasetStartIndices, but for the statistics table's column groups.
        /// </summary>
        private List<int> _statsStartIndices = new List<int>();

        private int _statsColumnsPerPage;

        private double _statsGridRowHeight;

        private Dictionary<PropertyDescription, double> _cachedStatisticColumnWidths;

        /// <summary>
        /// Set once, to the number of pages emitted up to and including the vertical page on which
        /// statistics rows first appear. It stays 0 when the statistics table has no rows.
        /// </summary>
        private int _firstPageWithStatistics = 0;

        private const double MIN_COLUMN_WIDTH = 20.0;

        /// <summary>
        /// Read from the template's font family in CreatePrintTemplate. It is the fallback for text
        /// measuring when no glyph typeface is available.
        /// </summary>
        private Typeface Font;

        private int _FontSize;

        /// <summary>
        /// Null when TryGetGlyphTypeface fails. GetMaxColumnWidth then measures with FormattedText
        /// instead.
        /// </summary>
        private GlyphTypeface TypeFace;

        /// <summary>
        /// Cleared by the FontSize and ColumnMargin setters and by the padding and page-size
        /// overrides. Only Repaginate sets it again.
        /// </summary>
        private bool _isPageCountValid;

        private double _columnMargin;

        /// <summary>
        /// Widths per column, measured on first read and reused until FontSize changes. The first read is in
        /// Repaginate after CreatePrintTemplate has set Font and TypeFace, which the measuring
        /// uses.
        /// </summary>
        private Dictionary<PropertyDescription, double> CachedDatasetColumnWidths
        {
            get
            {
                if (_cachedDatasetColumnWidths == null)
                {
                    _cachedDatasetColumnWidths = new Dictionary<PropertyDescription, double>();
                    UpdateColumnWidths(_datasetGridSource, _cachedDatasetColumnWidths);
                }

                return _cachedDatasetColumnWidths;
            }
        }

        /// <summary>
        /// Lazy width cache for the statistics grid, built the same way as the dataset cache. The
        /// FontSize setter clears both caches together.
        /// </summary>
        private Dictionary<PropertyDescription, double> CachedStatisticColumnWidths
        {
            get
            {
                if (_cachedStatisticColumnWidths == null)
                {
                    _cachedStatisticColumnWidths = new Dictionary<PropertyDescription, double>();
                    UpdateColumnWidths(_statisticsGridSource, _cachedStatisticColumnWidths);
                }

                return _cachedStatisticColumnWidths;
            }
        }

        /// <summary>
        /// Reading this runs a full repagination when the layout is stale, just as PageCount does.
        /// </summary>
        public int FirstPageWithStatistics
        {
            get
            {
                if (!_isPageCountValid)
                {
                    Repaginate();
                }

                return _firstPageWithStatistics;
            }
        }

        public int FontSize
        {
            get
            {
                return _FontSize;
            }
            // Only a real change invalidates anything. Column widths depend on the font size, so
            // both width caches are dropped and rebuilt on the next read.
            set
            {
                if (_FontSize != value)
                {
                    _FontSize = value;
                    _cachedDatasetColumnWidths = null;
                    _cachedStatisticColumnWidths = null;
                    _isPageCountValid = false;
                }
            }
        }

        public override int PageCount
        {
            get
            {
                if (!_isPageCountValid)
                {
                    Repaginate();
                }

                // Always at least 1 after Repaginate, because Repaginate adds an empty page when
                // nothing else was emitted.
                return _pageViewModels.Count;
            }
        }

        public override bool IsPageCountValid
        {
            get
            {
                return _isPageCountValid;
            }
        }

        public double ColumnMargin
        {
            get
            {
                return _columnMargin;
            }
            // The margin changes how many lists fit side by side and the gap between them. Widths
            // do not depend on it, so the caches are kept and only the page count is invalidated.
            set
            {
                if (_columnMargin != value)
                {
                    _columnMargin = value;
                    _isPageCountValid = false;
                }
            }
        }

        public MTStatisticsPaginator(MTStatisticsView report, Size pageSize, Thickness padding)
          : base(report, pageSize, padding)
        {
            _datasetGridSource = new DatasetGridPrintSource(report);
            _statisticsGridSource = new StatsGridPrintSource(report);
            _pageViewModels = new List<MTStatisticsPrintViewModel>();
            // _FontSize starts at 0, so this assignment counts as a change and leaves the
            // paginator marked invalid. The first PageCount or GetPage call therefore paginates.
            FontSize = 12;
            ColumnMargin = 30.0;
        }

        /// <summary>
        /// Simulates every page in the measuring template. It works down vertical pages; within
        /// each one it walks the horizontal pages, slices rows into lists, and records the
        /// visibility of each section. It stops when both tables have placed all their rows.
        /// </summary>
        private void Repaginate()
        {
            _template = CreatePrintTemplate();
            _template.FooterText.Text = "PRIRONOR InfinityesM+ARE";
            // All pagination state is reset, so repeated calls start from the first row of both
            // tables.
            _pageViewModels.Clear();
            _datasetStartIndices = new List<int>();
            _statsStartIndices = new List<int>();
            _firstPageWithStatistics = 0;
            // The start indices are filled here, before the page loop. The loop reads their Count
            // to decide how many horizontal pages each vertical page has.
            InitializeGridSizes(_datasetGridSource, _datasetStartIndices, CachedDatasetColumnWidths, _template.DatasetGridPanel, out _datasetColumnsPerPage, out _datasetGridRowHeight);
            InitializeGridSizes(_statisticsGridSource, _statsStartIndices, CachedStatisticColumnWidths, _template.StatisticsGridPanel, out _statsColumnsPerPage, out _statsGridRowHeight);
            GridDataSource<DatasetSummaryVM> datasetSources = new GridDataSource<DatasetSummaryVM>();
            GridDataSource<StatisticsGridRow> statsSources = new GridDataSource<StatisticsGridRow>();
            bool isHeaderChecked = false;
            int datasetStartingIndex = 0;
            // currentRowStart is the next statistics row for the page being built.
            // currentDatasetColStart and currentStatisticsColStart hold, despite their names, the
            // first dataset and statistics rows still unplaced when a vertical page begins.
            int currentRowStart = 0;
            int currentDatasetColStart = 0;
            int currentStatisticsColStart = 0;
            bool isEvenStatisticsPage = false;
            int verticalPage = 0;
            string secureSignature = string.Empty;
            string secureReason = string.Empty;
            bool isDone = false;
            while (!isDone)
            {
                ++verticalPage;
                // Each vertical page starts with every section collapsed. Sections are then
                // switched on only when they fit and have content.
                _template.SummaryPanel.Visibility = Visibility.Collapsed;
                _template.SecureFooter.Visibility = Visibility.Collapsed;
                _template.DatasetHeader.Visibility = Visibility.Collapsed;
                _template.DatasetGridPanel.Visibility = Visibility.Collapsed;
                _template.StatHeader.Visibility = Visibility.Collapsed;
                _template.StatisticsGridPanel.Visibility = Visibility.Collapsed;
                secureSignature = string.Empty;
                secureReason = string.Empty;
                // Only the first vertical page carries the summary and, when security is on, the
                // signature footer. Later pages gain that space for rows.
                if (verticalPage == 1)
                {
                    _template.SummaryPanel.Visibility = Visibility.Visible;
                    if (Secure.IsEnabled)
                    {
                        // Chained assignment: all four created-by and last-modified elements
                        // become Visible.
                        _template.CreatedByLabel.Visibility = (_template.CreatedByValue.Visibility = (_template.LastModifiedLabel.Visibility = (_template.LastModifiedValue.Visibility = Visibility.Visible)));
                        _template.SecureFooter.Visibility = Visibility.Visible;
                        if (Report.SignedUser != null)
                        {
                            Signature signedUser = Report.SignedUser;
                            // The format string depends on whether the signer accepted the
                            // changes. The same four user fields and the sign time fill either
                            // text.
                            secureSignature = string.Format(signedUser.ChangesAccepted ? Properties.Resources.ElectronicSignatureAcceptedText : Properties.Resources.ElectronicSignatureRejectedText, signedUser.FirstName, signedUser.LastName, signedUser.UserName, signedUser.SignTime);
                            secureReason = string.Format(Properties.Resources.ElectronicSignatureMeaningFormat, signedUser.Comment);
                            _template.txtReason.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            secureSignature = LORRIRIA.Properties.Resources.ReportNotSigned;
                            _template.txtReason.Visibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        _template.SecureFooter.Visibility = Visibility.Collapsed;
                    }

                    // Lays out the template with the summary and footer shown, so later
                    // DesiredSize checks include their height.
                    _template.UpdateLayout();
                }

                if (!isHeaderChecked)
                {
                    _template.DatasetHeader.Visibility = Visibility.Visible;
                    // isHeaderChecked becomes true once the dataset header fits and then stays
                    // true. The header is therefore shown only on the first vertical page where it
                    // fits. If it does not fit, a page without it is emitted and the loop tries
                    // again on the next vertical page, where the summary is collapsed.
                    if (!(isHeaderChecked = CheckBounds()))
                    {
                        _template.DatasetHeader.Visibility = Visibility.Collapsed;
                        AddPageUsingCurrentTemplate(verticalPage, 1, false, datasetSources, statsSources, secureSignature, secureReason);
                        continue;
                    }
                }

                // Each vertical page has as many horizontal pages as the wider of the two tables.
                // A table with fewer column groups simply has nothing on the extra pages.
                int horizontalPageCount = Math.Max(_datasetStartIndices.Count, _statsStartIndices.Count);
                bool isHorizontal = false;
                for (int horizontalPage = 1; horizontalPage <= horizontalPageCount; ++horizontalPage)
                {
                    _template.DatasetGridPanel.Children.Clear();
                    _template.StatisticsGridPanel.Children.Clear();
                    // New source objects for every horizontal page, because each recorded page
                    // view model keeps its own instances.
                    datasetSources = new GridDataSource<DatasetSummaryVM>();
                    statsSources = new GridDataSource<StatisticsGridRow>();
                    // Later horizontal pages continue the same rows to the right. Sections shown
                    // on the first horizontal page are Hidden, not Collapsed, so they keep their
                    // height and the grid rows line up with that page. The signature footer
                    // appears only on the first horizontal page; it is Hidden too, so later
                    // horizontal pages fit no more rows than the first.
                    if (horizontalPage > 1)
                    {
                        if (_template.SecureFooter.Visibility == Visibility.Visible)
                        {
                            _template.SecureFooter.Visibility = Visibility.Hidden;
                        }

                        if (_template.SummaryPanel.Visibility == Visibility.Visible)
                        {
                            _template.SummaryPanel.Visibility = Visibility.Hidden;
                        }

                        if (_template.DatasetHeader.Visibility == Visibility.Visible)
                        {
                            _template.DatasetHeader.Visibility = Visibility.Hidden;
                        }

                        if (_template.StatHeader.Visibility == Visibility.Visible)
                        {
                            _template.StatHeader.Visibility = Visibility.Hidden;
                        }
                    }

                    // A dataset with no rows still shows its grid, covering every column. No row
                    // slices are added.
                    if (_datasetGridSource.DataObject.Count == 0)
                    {
                        _template.DatasetGridPanel.Visibility = Visibility.Visible;
                        datasetSources.ColumnStartIndex = 0;
                        datasetSources.ColumnCount = _datasetGridSource.Properties.Count;
                    }
                    else if (currentDatasetColStart < _datasetGridSource.DataObject.Count && horizontalPage - 1 < _datasetStartIndices.Count)
                    {
                        isHorizontal = _datasetStartIndices.Count > 1;
                        // Every horizontal page restarts from the same first row, so all column
                        // groups of a vertical page show the same rows.
                        datasetStartingIndex = currentDatasetColStart;
                        int columnIndex = horizontalPage - 1;
                        int firstColumn = _datasetStartIndices[columnIndex];
                        int endColumn = _datasetGridSource.Properties.Count;
                        if (columnIndex + 1 < _datasetStartIndices.Count)
                        {
                            endColumn = _datasetStartIndices[columnIndex + 1];
                        }

                        datasetSources.ColumnStartIndex = firstColumn;
                        datasetSources.ColumnCount = endColumn - firstColumn;
                        _template.DatasetGridPanel.Visibility = Visibility.Visible;
                        GridView gridView;
                        // This list has only headers and no items. The template's DesiredSize then
                        // includes the grid header but no rows, which is the space the rows must
                        // share.
                        ListView listView = CreateListView(out gridView);
                        _template.DatasetGridPanel.Children.Add(listView);
                        GridSetColumns(gridView, _datasetGridSource.ReoccurringProperties, CachedDatasetColumnWidths);
                        _template.UpdateLayout();
                        // Free height divided by row height. Example: a page height of 1100, a
                        // template height of 800 and a row height of 20 give 15 rows per list.
                        double rowsPerColumn = (PageSize.Height - _template.DesiredSize.Height) / _datasetGridRowHeight;
                        // Not even one row fits. The page is emitted without the dataset grid, and
                        // datasetStartingIndex stays put, so those rows move to a later vertical
                        // page.
                        if (rowsPerColumn < 1.0)
                        {
                            _template.DatasetGridPanel.Visibility = Visibility.Collapsed;
                            AddPageUsingCurrentTemplate(verticalPage, horizontalPage, false, datasetSources, statsSources, secureSignature, secureReason);
                            continue;
                        }

                        // The measuring list is removed before the real lists are added.
                        _template.DatasetGridPanel.Children.Clear();
                        // The real lists are added so the template's height reflects them before
                        // the statistics section is measured below.
                        for (int i = 0; i < _datasetColumnsPerPage; ++i)
                        {
                            if (datasetStartingIndex > _datasetGridSource.DataObject.Count - 1)
                            {
                                break;
                            }

                            ListView childList = CreateListView(out gridView);
                            _template.DatasetGridPanel.Children.Add(childList);
                            GridSetColumns(gridView, _datasetGridSource.ReoccurringProperties, CachedDatasetColumnWidths);
                            // Each list takes a full column of rows or whatever remains. Example:
                            // with 15 rows per list, 3 lists and 50 rows, the first vertical page
                            // holds rows 0–44 and the next one starts at 45 with 5 rows.
                            int rowCount = Math.Min((int)rowsPerColumn, _datasetGridSource.DataObject.Count - datasetStartingIndex);
                            int nextIndex = datasetStartingIndex + rowCount;
                            NotifyingFakeList<DatasetSummaryVM> listItemsSource = new NotifyingFakeList<DatasetSummaryVM>(_datasetGridSource.DataObject, datasetStartingIndex, nextIndex);
                            datasetStartingIndex = nextIndex;
                            datasetSources.ItemsSources.Add(listItemsSource);
                            childList.ItemsSource = listItemsSource;
                        }
                    }
                    else if (_template.DatasetGridPanel.Visibility == Visibility.Visible)
                    {
                        _template.DatasetGridPanel.Visibility = Visibility.Hidden;
                    }

                    // An empty statistics table shows its header and grid with every column and no
                    // rows once all dataset rows are placed, and ends the run after this vertical page.
                    if (_statisticsGridSource.DataObject.Count == 0 && datasetStartingIndex >= _datasetGridSource.DataObject.Count)
                    {
                        _template.StatHeader.Visibility = Visibility.Visible;
                        _template.StatisticsGridPanel.Visibility = Visibility.Visible;
                        statsSources.ColumnStartIndex = 0;
                        statsSources.ColumnCount = _statisticsGridSource.Properties.Count;
                        isDone = true;
                    }
                    else if (currentStatisticsColStart < _statisticsGridSource.DataObject.Count && horizontalPage - 1 < _statsStartIndices.Count)
                    {
                        // The |= keeps the flag true if the dataset table already needed several
                        // horizontal pages.
                        isHorizontal |= _statsStartIndices.Count > 1;
                        // Statistics rows also restart from the same row on every horizontal page
                        // of this vertical page.
                        currentRowStart = currentStatisticsColStart;
                        _template.StatisticsGridPanel.Visibility = Visibility.Visible;
                        // isEvenStatisticsPage turns true once statistics rows have been placed.
                        // After that the statistics header is never made visible again, so it is
                        // shown only where the table starts.
                        if (!isEvenStatisticsPage)
                        {
                            _template.StatHeader.Visibility = Visibility.Visible;
                        }

                        ListView statsListView = CreateListView(out var statsView);
                        _template.StatisticsGridPanel.Children.Add(statsListView);
                        GridSetColumns(statsView, _statisticsGridSource.ReoccurringProperties, CachedStatisticColumnWidths);
                        // The section is skipped when the statistics header and list header
                        // overflow the page. It is also skipped on a later horizontal page when
                        // statistics did not start on the first one, so that both horizontal pages
                        // begin the table on the same vertical page. The dataset content is still
                        // emitted when there is any.
                        if (!CheckBounds() || (horizontalPage > 1 && !isEvenStatisticsPage))
                        {
                            if (datasetSources.ItemsSources.Count > 0)
                            {
                                _template.StatHeader.Visibility = Visibility.Collapsed;
                                _template.StatisticsGridPanel.Visibility = Visibility.Collapsed;
                                AddPageUsingCurrentTemplate(verticalPage, horizontalPage, isHorizontal, datasetSources, statsSources, secureSignature, secureReason);
                            }

                            continue;
                        }

                        // Same calculation as for the dataset, but the template now also holds the
                        // dataset lists. Statistics rows get only the height left below them.
                        double rowsPerColumn = (PageSize.Height - _template.DesiredSize.Height) / _statsGridRowHeight;
                        if (rowsPerColumn < 1.0)
                        {
                            if (datasetSources.ItemsSources.Count > 0)
                            {
                                _template.StatHeader.Visibility = Visibility.Collapsed;
                                _template.StatisticsGridPanel.Visibility = Visibility.Collapsed;
                                AddPageUsingCurrentTemplate(verticalPage, horizontalPage, isHorizontal, datasetSources, statsSources, secureSignature, secureReason);
                            }

                            continue;
                        }

                        isEvenStatisticsPage = true;
                        int index = horizontalPage - 1;
                        int firstIndex = _statsStartIndices[index];
                        int endIndex = _statisticsGridSource.Properties.Count;
                        if (index + 1 < _statsStartIndices.Count)
                        {
                            endIndex = _statsStartIndices[index + 1];
                        }

                        statsSources.ColumnStartIndex = firstIndex;
                        statsSources.ColumnCount = endIndex - firstIndex;
                        // Unlike the dataset branch, these slices are recorded only as sources and
                        // no list is added per slice. The page's lists are built later by
                        // AddGridsToPanel.
                        for (int i = 0; i < _statsColumnsPerPage; ++i)
                        {
                            if (currentRowStart > _statisticsGridSource.DataObject.Count - 1)
                            {
                                break;
                            }

                            int rowCount = Math.Min((int)rowsPerColumn, _statisticsGridSource.DataObject.Count - currentRowStart);
                            int nextIndex = currentRowStart + rowCount;
                            NotifyingFakeList<StatisticsGridRow> listItemsSource = new NotifyingFakeList<StatisticsGridRow>(_statisticsGridSource.DataObject, currentRowStart, nextIndex);
                            currentRowStart = nextIndex;
                            statsSources.ItemsSources.Add(listItemsSource);
                        }
                    }

                    // The first vertical page is always emitted, even with no rows, so the summary
                    // prints. Later pages are emitted only when they carry row slices.
                    if (verticalPage == 1 || datasetSources.ItemsSources.Count > 0 || statsSources.ItemsSources.Count > 0)
                    {
                        AddPageUsingCurrentTemplate(verticalPage, horizontalPage, isHorizontal, datasetSources, statsSources, secureSignature, secureReason);
                    }
                }

                // The values left by the last horizontal page become the starting rows of the next
                // vertical page. Every horizontal page ends at the same row, because Hidden
                // sections keep their height.
                currentDatasetColStart = datasetStartingIndex;
                currentStatisticsColStart = currentRowStart;
                // It is set only once, on the first vertical page after which some statistics rows
                // are placed.
                if (_firstPageWithStatistics < 1 && currentStatisticsColStart > 0)
                {
                    _firstPageWithStatistics = _pageViewModels.Count;
                }

                // The run ends when every statistics row and every dataset row is placed.
                if (currentStatisticsColStart >= _statisticsGridSource.DataObject.Count && currentDatasetColStart >= _datasetGridSource.DataObject.Count)
                {
                    isDone = true;
                }
            }

            // A report with nothing placed still gets one page, so PageCount is never 0.
            if (_pageViewModels.Count == 0)
            {
                AddPageUsingCurrentTemplate(1, 1, false, datasetSources, statsSources, secureSignature, secureReason);
            }

            int pageCount = _pageViewModels.Count;
            int pageNumber = 1;
            foreach (MTStatisticsPrintViewModel pageViewModel in _pageViewModels)
            {
                // Page numbers start at 1 and include the total page count, which is known only
                // after all pages are recorded.
                pageViewModel.PageFooter = string.Format(Properties.PrintingRes.PageNumFormat, pageNumber++, pageCount);
            }

            // Pages are rendered into a fresh template, not the one left in its last measuring
            // state. The created-by and modified-by rows were measured on the first page while
            // security is on, so the fresh template shows them too.
            _template = CreatePrintTemplate();
            if (Secure.IsEnabled)
            {
                _template.CreatedByLabel.Visibility = (_template.CreatedByValue.Visibility = (_template.LastModifiedLabel.Visibility = (_template.LastModifiedValue.Visibility = Visibility.Visible)));
            }
            _isPageCountValid = true;
        }

        /// <summary>
        /// Splits the source's properties into column groups that each fit the panel's width and
        /// records the start index of each group. If nothing has rows, no groups are recorded and
        /// both outputs are 0. Columns per page and row height come from the last FitColumn call.
        /// </summary>
        private void InitializeGridSizes<T>(IGridPrintSource<T> datasource, List<int> startIndices, Dictionary<PropertyDescription, double> cachedWidths, DockPanel panel, out int columnsPerPage, out double rowHeight)
        {
            rowHeight = 0.0;
            int fittedColumnsPerPage = 0;
            if (datasource.DataObject.Count > 0)
            {
                int startIndex = 0;
                while (startIndex < datasource.Properties.Count)
                {
                    startIndices.Add(startIndex);
                    startIndex = FitColumn(startIndex, datasource, cachedWidths, panel, out fittedColumnsPerPage, out rowHeight);
                }

                if (startIndices.Count > 1)
                {
                    // With several column groups, each horizontal page holds a single list. The
                    // value from FitColumn was measured with a column that overflowed and would be
                    // unreliable.
                    fittedColumnsPerPage = 1;
                }
            }

            columnsPerPage = fittedColumnsPerPage;
        }

        private void AddPageUsingCurrentTemplate(int verticalPage, int horizontalPage, bool isMultipleHorizontal, GridDataSource<DatasetSummaryVM> datasetSources, GridDataSource<StatisticsGridRow> statsSources, string secureSignature, string secureReason)
        {
            // Takes a snapshot of the template's current section visibilities together with the
            // given row slices. The template can then be changed for the next page without
            // affecting this one.
            MTStatisticsPrintViewModel pageViewModel = new MTStatisticsPrintViewModel(Report as MTStatisticsView)
            {
                VerticalPageNum = verticalPage,
                HorizontalPageNum = horizontalPage,
                SummaryVisibility = _template.SummaryPanel.Visibility,
                DatasetsHeaderVisibility = _template.DatasetHeader.Visibility,
                DatasetsVisibility = _template.DatasetGridPanel.Visibility,
                StatisticsHeaderVisibility = _template.StatHeader.Visibility,
                StatisticsVisibility = _template.StatisticsGridPanel.Visibility,
                SecureSignatureVisibility = _template.SecureFooter.Visibility,
                SecureReasonVisibility = _template.txtReason.Visibility,
                DatasetGridSources = datasetSources,
                StatisticsGridSources = statsSources,
                IsMultipleHorizontal = isMultipleHorizontal,
                SecureSignature = secureSignature,
                SecureReason = secureReason
            };
            _pageViewModels.Add(pageViewModel);
        }

        /// <summary>
        /// Forces a layout pass so DesiredSize reflects the visibility changes just made, then
        /// compares it with the page height. Equal heights still count as fitting.
        /// </summary>
        private bool CheckBounds()
        {
            _template.UpdateLayout();
            Size desiredSize = _template.DesiredSize;
            Size pageSize = PageSize;
            return desiredSize.Height <= pageSize.Height;
        }

        private StatisticsPrintTemplate CreatePrintTemplate()
        {
            // Measuring and arranging at the full page size gives the panels layout slots.
            // FitColumn reads the panel width from these slots.
            StatisticsPrintTemplate printTemplate = new StatisticsPrintTemplate
            {
                Padding = Padding
            };
            printTemplate.Measure(PageSize);
            printTemplate.Arrange(new Rect(new Point(0.0, 0.0), PageSize));
            Font = new Typeface(printTemplate.FontFamily.Source);
            // TryGetGlyphTypeface can fail and leave TypeFace null, and the width code checks for
            // that.
            Font.TryGetGlyphTypeface(out TypeFace);
            return printTemplate;
        }

        private ListView CreateListView(out GridView view)
        {
            // Font size is copied from the paginator, so measured and printed rows share the same
            // height.
            ListView list = new ListView
            {
                FontSize = FontSize
            };
            view = new GridView();
            list.View = view;
            // Docking left lets several lists sit side by side in the DockPanel. ColumnMargin
            // separates them in AddGridsToPanel.
            list.SetValue(DockPanel.DockProperty, Dock.Left);
            list.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Hidden);
            list.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Hidden);
            // With content scrolling off, the ListView does not virtualize, so item containers
            // exist after layout. FitColumn relies on this when it reads the first row's
            // container.
            ScrollViewer.SetCanContentScroll(list, false);
            return list;
        }

        private double GetMaxColumnWidth(IEnumerable<object> strings, string format)
        {
            // Each value is measured and 12 is added for cell padding, keeping the widest result.
            // Glyph advance widths are used when available, otherwise FormattedText. A DateTime
            // with a format containing "tt" is formatted with its own ToString. Other values go
            // through string.Format, so the format is used there as a composite format string.
            double width = (TypeFace != null) ? ((format == null) ? strings.Max((object a) => MeasureTextWidth(a.ToString(), FontSize, TypeFace) + 12.0) : strings.Max((object a) => MeasureTextWidth((a is DateTime && format.IndexOf("tt", StringComparison.InvariantCultureIgnoreCase) >= 0) ? ((DateTime)a).ToString(format) : string.Format(format, a), FontSize, TypeFace) + 12.0)) : ((format == null) ? strings.Max((object a) => GetStringWidth(a.ToString(), FontSize, Font) + 12.0) : strings.Max((object a) => GetStringWidth((a is DateTime && format.IndexOf("tt", StringComparison.InvariantCultureIgnoreCase) >= 0) ? ((DateTime)a).ToString(format) : string.Format(format, a), FontSize, Font) + 12.0));
            width = Math.Max(width, MIN_COLUMN_WIDTH);
            return width;
        }

        private double GetStringWidth(string s, double fontSize, Typeface typeface)
        {
            // Width of the text laid out with the current thread's culture and reading direction.
            return new FormattedText(s, Thread.CurrentThread.CurrentCulture, Thread.CurrentThread.CurrentCulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight, typeface, fontSize, Brushes.Black).Width;
        }

        private double GetStringHeight(string s, double fontSize, Typeface typeface)
        {
            return new FormattedText(s, Thread.CurrentThread.CurrentCulture, Thread.CurrentThread.CurrentCulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight, typeface, fontSize, Brushes.Black).Height;
        }

        /// <summary>
        /// Sums the advance widths, in em units, of each UTF-16 character that has a glyph, then
        /// scales by the font size. Characters without a glyph add nothing. Example: three glyphs
        /// of advance 0.5 at size 12 give 1.5 × 12 = 18.
        /// </summary>
        public static double MeasureTextWidth(string s, double emSize, GlyphTypeface glyphTypeface)
        {
            double width = 0.0;
            for (int i = 0; i < s.Length; i++)
            {
                if (glyphTypeface.CharacterToGlyphMap.TryGetValue(s[i], out ushort glyphIndex))
                {
                    width += glyphTypeface.AdvanceWidths[glyphIndex];
                }
            }

            return width * emSize;
        }

        /// <summary>
        /// The same template object backs every returned DocumentPage. The next call clears and
        /// rebinds it, so each page must be used before another page is requested.
        /// </summary>
        public override DocumentPage GetPage(int pageNumber)
        {
            if (!_isPageCountValid)
            {
                Repaginate();
            }

            StatisticsPrintTemplate statisticsPrintTemplate = _template;
            MTStatisticsPrintViewModel mTStatisticsPrintViewModel = _pageViewModels[pageNumber];
            statisticsPrintTemplate.DatasetGridPanel.Children.Clear();
            statisticsPrintTemplate.StatisticsGridPanel.Children.Clear();
            // The page's view model becomes the template's DataContext. Grids are rebuilt only for
            // sections recorded as Visible.
            statisticsPrintTemplate.DataContext = mTStatisticsPrintViewModel;
            if (mTStatisticsPrintViewModel.DatasetsVisibility == Visibility.Visible)
            {
                AddGridsToPanel(statisticsPrintTemplate.DatasetGridPanel, mTStatisticsPrintViewModel.DatasetGridSources, _datasetGridSource, CachedDatasetColumnWidths);
            }

            if (mTStatisticsPrintViewModel.StatisticsVisibility == Visibility.Visible)
            {
                AddGridsToPanel(statisticsPrintTemplate.StatisticsGridPanel, mTStatisticsPrintViewModel.StatisticsGridSources, _statisticsGridSource, CachedStatisticColumnWidths);
            }

            statisticsPrintTemplate.UpdateLayout();
            // The page's content box and bleed box are both the full page size.
            return new DocumentPage(statisticsPrintTemplate, PageSize, default(Rect), new Rect(new Point(0.0, 0.0), PageSize));
        }

        /// <summary>
        /// Adds one list per recorded row slice. Each list has the repeating columns followed by
        /// this horizontal page's column range. Every list after the first gets a left margin of
        /// ColumnMargin, matching the gap CalMaxColumns assumed.
        /// </summary>
        private void AddGridsToPanel<T>(DockPanel panel, GridDataSource<T> gridSources, IGridPrintSource<T> datasource, Dictionary<PropertyDescription, double> columnWidthCache)
        {
            for (int i = 0; i < gridSources.ItemsSources.Count; i++)
            {
                IEnumerable<T> enumerable = gridSources.ItemsSources[i];
                ListView list = CreateListView(out GridView gridView);
                if (i > 0)
                {
                    list.Margin = new Thickness(ColumnMargin, list.Margin.Top, list.Margin.Right, list.Margin.Bottom);
                }

                panel.Children.Add(list);
                GridSetColumns(gridView, datasource.ReoccurringProperties, columnWidthCache);
                GridSetColumns(gridView, datasource.Properties.Skip(gridSources.ColumnStartIndex).Take(gridSources.ColumnCount), columnWidthCache);
                list.ItemsSource = enumerable;
            }
        }

        private void UpdateColumnWidths<T>(IGridPrintSource<T> datasource, Dictionary<PropertyDescription, double> columnWidthCache)
        {
            // Measures the repeating columns first, then the regular ones, into one dictionary. A
            // description appearing in both lists would make Dictionary.Add throw.
            foreach (Tuple<PropertyDescription, double> item in (from a in datasource.ReoccurringProperties.ToList().Concat(datasource.Properties.ToList())
                                                                 select new Tuple<PropertyDescription, double>(a, GetMaxColumnWidth(a, datasource))).ToList())
            {
                columnWidthCache.Add(item.Item1, item.Item2);
            }
        }

        /// <summary>
        /// Column width is the larger of the widest formatted value and the bold heading plus 8.
        /// With no rows, the width is 0 and the heading is not measured.
        /// </summary>
        private double GetMaxColumnWidth<T>(PropertyDescription property, IGridPrintSource<T> datasource)
        {
            if (datasource.DataObject.Count == 0)
            {
                return 0.0;
            }

            IEnumerable<object> values = property.GetValues(datasource.DataObject);
            return Math.Max(GetMaxColumnWidth(values, property.StringFormat), 8.0 + GetStringWidth(property.Heading, FontSize, new Typeface(Font.FontFamily, Font.Style, FontWeights.Bold, Font.Stretch)));
        }

        /// <summary>
        /// Builds a one-row list in the panel and adds columns from startIndex until the list is
        /// wider than the panel. It returns the index of the first column that did not fit, or
        /// Properties.Count when all fit. It throws when not even the first column fits, because
        /// otherwise the caller's loop would never advance.
        /// </summary>
        private int FitColumn<T>(int startIndex, IGridPrintSource<T> dataSource, Dictionary<PropertyDescription, double> widthCache, DockPanel panel, out int maxAvailableColumns, out double rowHeight)
        {
            panel.Children.Clear();
            ListView listView = CreateListView(out var gridView);
            panel.Children.Add(listView);
            NotifyingFakeList<T> value = new NotifyingFakeList<T>(dataSource.DataObject, 0, 1);
            listView.ItemsSource = value;
            int lastIndex = startIndex;
            Rect layoutSlot = LayoutInformation.GetLayoutSlot(panel);
            GridSetColumns(gridView, dataSource.ReoccurringProperties, widthCache);
            lastIndex = CanFitColumns(listView, dataSource, widthCache, lastIndex, layoutSlot.Width);
            // Example: a panel width of 700, a list width of 200 and a margin of 30 give floor(730
            // / 230) = 3 lists side by side.
            maxAvailableColumns = CalMaxColumns(layoutSlot.Width, listView.DesiredSize.Width, ColumnMargin);
            if (lastIndex == startIndex)
            {
                throw new ArgumentException(LORRIRIA.Properties.ExceptionsRes.UnableToFitPageContents);
            }

            // The height of the single row's container becomes the row height for the whole table.
            // It assumes that every row has the same height.
            rowHeight = (listView.ItemContainerGenerator.ContainerFromIndex(0) as ListViewItem).ActualHeight;
            return lastIndex;
        }

        /// <summary>
        /// Widths come from the cache, so every column must have been measured in
        /// UpdateColumnWidths, or the indexer throws KeyNotFoundException.
        /// </summary>
        private void GridSetColumns(GridView view, IEnumerable<PropertyDescription> descriptions, Dictionary<PropertyDescription, double> widthCache)
        {
            foreach (PropertyDescription d in descriptions)
            {
                view.Columns.Add(new GridViewColumn
                {
                    DisplayMemberBinding = new CultureAwareBinding(d.Name)
                    {
                        StringFormat = d.StringFormat,
                        Converter = d.Converter,
                        ConverterParameter = d.ConverterParameter
                    },
                    Header = d.Heading,
                    Width = widthCache[d]
                });
            }
        }

        /// <summary>
        /// Each column is added before the width is checked. When the loop breaks, the column at
        /// the returned index is still in the list, and the DesiredSize that FitColumn then reads
        /// includes it.
        /// </summary>
        private int CanFitColumns<T>(ListView view, IGridPrintSource<T> dataSource, Dictionary<PropertyDescription, double> widthCache, int colStartIndex, double maxWidth)
        {
            int i;
            for (i = colStartIndex; i < dataSource.Properties.Count; i++)
            {
                PropertyDescription propertyDescription = dataSource.Properties[i];
                (view.View as GridView).Columns.Add(new GridViewColumn
                {
                    DisplayMemberBinding = new CultureAwareBinding(propertyDescription.Name)
                    {
                        StringFormat = propertyDescription.StringFormat
                    },
                    Header = propertyDescription.Heading,
                    Width = widthCache[propertyDescription]
                });
                if (!CanFit(view, maxWidth))
                {
                    break;
                }
            }

            return i;
        }

        private bool CanFit(ListView view, double maxWidth)
        {
            view.InvalidateArrange();
            view.UpdateLayout();
            // Strictly less than: a list exactly as wide as the panel counts as not fitting.
            return maxWidth > view.DesiredSize.Width;
        }

        private int CalMaxColumns(double totalWidth, double columnWidth, double margin)
        {
            // The panel holds n lists and n − 1 margins, so n × (w + m) − m ≤ W, which is the same
            // as n ≤ (W + m) / (w + m).
            return (int)Math.Floor((totalWidth + margin) / (columnWidth + margin));
        }

        protected override void OnPaddingChanged()
        {
            // Cached widths depend only on the font, so padding and page-size changes keep them
            // and only force repagination.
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
            // The preview paginator is given this instance as its argument.
            return new MTStatisticsPreviewPaginator(this);
        }
    }
}
