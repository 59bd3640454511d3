/*
 * Wraps an existing statistics paginator for preview. Page requests, page size and source all pass
 * straight through to it, but the page count it reports is the source's FirstPageWithStatistics
 * value, so a viewer only asks for pages numbered below that value.
 */
using LORRIRIA.Reports.Statistics;
using System.Windows;
using System.Windows.Documents;

namespace LORRIRIA.Printing
{
    /// <summary>
    /// Preview only paginator wrapper around MTStatisticsPaginator that knows not to show extra pages.
    /// </summary>
    public class MTStatisticsPreviewPaginator : DocumentPaginator
    {
        private MTStatisticsPaginator _paginatorSource;

        public MTStatisticsPreviewPaginator(MTStatisticsPaginator paginator)
        {
            this._paginatorSource = paginator;
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            return this._paginatorSource.GetPage(pageNumber);
        }

        public override bool IsPageCountValid => this._paginatorSource.IsPageCountValid;

        /// <summary>
        /// PageCount comes from FirstPageWithStatistics instead of the source's own PageCount. For
        /// example, a value of 3 makes a viewer request only pages 0 to 2, while GetPage still
        /// forwards any number it is given.
        /// </summary>
        public override int PageCount => this._paginatorSource.FirstPageWithStatistics;

        public override Size PageSize { get => this._paginatorSource.PageSize; set => this._paginatorSource.PageSize = value; }

        public override IDocumentPaginatorSource Source => this._paginatorSource.Source;
    }
}
