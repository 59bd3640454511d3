/*
 * Exposes a contiguous slice of another paginator. It turns a one-based PageRange into zero-based
 * indices and offsets every page request by the start index.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace LORRIRIA.Printing
{
    public class PageRangeDocumentPaginator : DocumentPaginator
    {
        int _startIndex;
        int _endIndex;
        DocumentPaginator _paginator;

        public PageRangeDocumentPaginator(DocumentPaginator paginator, PageRange pageRange)
        {
            this._startIndex = pageRange.PageFrom - 1;
            this._endIndex = pageRange.PageTo - 1;
            this._paginator = paginator;
            // The end is clamped once, at construction, to the wrapped paginator's last page. For
            // example, range 3 to 10 over 5 pages gives start 2 and end 4, so PageCount is 3.
            this._endIndex = Math.Min(this._endIndex, this._paginator.PageCount - 1);
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            return this._paginator.GetPage(pageNumber + this._startIndex);
        }

        public override bool IsPageCountValid
        {
            get { return true; }
        }

        public override int PageCount
        {
            get
            {
                // The count is 0 when the start lies past the last page or beyond the clamped end.
                if (this._startIndex > _paginator.PageCount - 1) return 0;
                if (this._startIndex > _endIndex) return 0;
                return _endIndex - _startIndex + 1;
            }
        }

        public override Size PageSize
        {
            get { return this._paginator.PageSize; }
            set { this._paginator.PageSize = value; }
        }
        public override IDocumentPaginatorSource Source
        {
            get { return this._paginator.Source; }
        }
    }
}
