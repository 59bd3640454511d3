/*
 * Adapts a GridPaginator<T> to the WPF DocumentPaginator API by forwarding each member to the
 * wrapped instance, so print code can use the grid paginator as a standard paginator.
 */
using System.Windows;
using System.Windows.Documents;

namespace LORRIRIA.Printing
{
    internal class DocumentPaginatorWrapper<T> : DocumentPaginator
    {
        private readonly GridPaginator<T> source;

        public DocumentPaginatorWrapper(GridPaginator<T> source)
        {
            this.source = source;
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            return source.GetPage(pageNumber);
        }

        public override bool IsPageCountValid
        {
            get { return source.IsPageCountValid; }
        }

        public override int PageCount
        {
            // The page count is the source's horizontal page count, not any other count it keeps.
            get { return source.PageCountHorizontal; } //total pages count horizontal to print
        }

        public override Size PageSize
        {
            get { return source.PageSize; }
            // Writes through to the source; the wrapper keeps no size of its own.
            set { source.PageSize = value; }
        }

        public override IDocumentPaginatorSource Source
        {
            get { return source.Source; }
        }
    }
}
