/*
 * Wraps an existing DocumentPaginator so it can be passed to WPF APIs that expect an
 * IDocumentPaginatorSource.
 */
using System.Windows.Documents;

namespace LORRIRIA.Printing
{
    public class DocumentPaginatorSource : System.Windows.Documents.IDocumentPaginatorSource
    {
        private DocumentPaginator _paginator;
        public DocumentPaginatorSource(DocumentPaginator pag)
        {
            _paginator = pag;
        }
        public DocumentPaginator DocumentPaginator
        {
            get { return _paginator; }
        }
    }
}
