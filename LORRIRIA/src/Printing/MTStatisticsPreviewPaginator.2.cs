/*
 * Exposes an MTStatisticsPaginator through the DocumentPaginator interface. Page retrieval, page
 * size and source are passed to the wrapped instance, but the page count reported is the wrapped
 * FirstPageWithStatistics value.
 */
using System.Windows;
using System.Windows.Documents;

namespace LORRIRIA.Printing
{
    /// <summary>
    /// Passes the source judgement into the MTStatisticsPaginator so that preview displayed finalized document
    /// </summary>
    public class MTStatisticsPreviewPaginator : DocumentPaginator
    {
        private MTStatisticsPaginator _paginatorSource;
        public MTStatisticsPreviewPaginator(MTStatisticsPaginator paginator)
        {
            _paginatorSource = paginator;
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            return _paginatorSource.GetPage(pageNumber);
        }

        public override bool IsPageCountValid
        {
            get { return _paginatorSource.IsPageCountValid; }
        }

        public override int PageCount
        {
            // A consumer that walks PageCount pages asks only for pages 0 up to this value minus
            // one, for example pages 0, 1 and 2 when the value is 3.
            get { return _paginatorSource.FirstPageWithStatistics; }
        }

        public override Size PageSize
        {
            get { return _paginatorSource.PageSize; }
            set { _paginatorSource.PageSize = value; }
        }

        public override IDocumentPaginatorSource Source
        {
            get { return _paginatorSource.Source; }
        }
    }
}
