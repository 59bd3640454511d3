using System.Windows;
using System.Windows.Documents;

namespace LORRIRIA.Printing
{
    /// <summary>
    /// Shows the pages of a grid paginator in the print preview. Every member forwards to that
    /// paginator, so page size changes made through the preview also change the source.
    /// </summary>
    public class GridPreviewPaginator<T> : DocumentPaginator
    {
        private readonly GridPaginator<T> _paginatorSource;

        public GridPreviewPaginator(GridPaginator<T> paginator)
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
            get { return _paginatorSource.PageCount; }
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
