/*
 * Wraps a statistics paginator for preview and forwards everything to it except PageCount, which
 * reports the wrapped paginator's FirstPageWithStatistics value instead of its own page count.
 */
using LORRIRIA.Reports.Statistics;

namespace LORRIRIA.Printing
{
    public class MTStatisticsPreviewPaginator : System.Windows.Documents.DocumentPaginator
    {
        private MTStatisticsPaginator _paginatorSource;

        public MTStatisticsPreviewPaginator(MTStatisticsPaginator paginator)
        {
            _paginatorSource = paginator;
        }

        public override System.Windows.Documents.DocumentPage GetPage(int pageNumber)
        {
            return _paginatorSource.GetPage(pageNumber);
        }

        public override bool IsPageCountValid
        {
            get { return _paginatorSource.IsPageCountValid; }
        }

        public override int PageCount
        {
            // For example, if FirstPageWithStatistics is 3, the preview reports 3 pages, numbered
            // 0 to 2, while GetPage still forwards any number it is given.
            get { return _paginatorSource.FirstPageWithStatistics; }
        }

        public override System.Windows.Size PageSize
        {
            get
            {
                return _paginatorSource.PageSize;
            }
            set
            {
                // This writes through to the wrapped paginator, so resizing the preview also
                // resizes that shared source.
                _paginatorSource.PageSize = value;
            }
        }

        public override System.Windows.Documents.IDocumentPaginatorSource Source
        {
            get { return _paginatorSource.Source; }
        }
    }
}
