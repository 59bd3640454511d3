/*
 * Presents a contiguous slice of another DocumentPaginator, so printing sees only the pages of a
 * chosen PageRange; page size and source pass through to the wrapped paginator.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace LORRIRIA.Printing
{
    //https://social.msdn.microsoft.com/Forums/en-US/8c5935b9-1d0e-48a7-bb71-f6ec5c9c75ef/wpf-printdialog-and-dynamic-pagerange-selection-false-issue?forum=wpf
    /// <summary>
    /// A custom DocumentPaginator
    /// to print only specific pages as per
    /// user selected range.
    /// </summary>
    public class PageRangeDocumentPaginator : DocumentPaginator
    {
        private int _startIndex;
        private int _endIndex;
        private DocumentPaginator _paginator;
        public PageRangeDocumentPaginator(DocumentPaginator paginator, PageRange pageRange)
        {
            // PageRange counts pages from 1, so both ends are converted to zero-based indexes
            // here.
            _startIndex = pageRange.PageFrom - 1;
            _endIndex = pageRange.PageTo - 1;
            _paginator = paginator;
            // The end is clamped to the wrapped paginator's last page as counted at construction;
            // later changes to its page count are not seen.
            _endIndex = Math.Min(_endIndex, _paginator.PageCount - 1);
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            return _paginator.GetPage(pageNumber + _startIndex);
        }

        public override bool IsPageCountValid
        {
            get { return true; }
        }

        public override int PageCount
        {
            get
            {
                // A start past the last page, or after the end, yields zero pages rather than a
                // negative count.
                if (_startIndex > _paginator.PageCount - 1)
                    return 0;
                if (_startIndex > _endIndex)
                    return 0;

                // For example, PageFrom 3 and PageTo 10 over five pages give start 2 and end 4, so
                // PageCount is 3 and GetPage(0) returns wrapped page 2.
                return _endIndex - _startIndex + 1;
            }
        }

        public override Size PageSize
        {
            get { return _paginator.PageSize; }
            set { _paginator.PageSize = value; }
        }

        public override IDocumentPaginatorSource Source
        {
            get { return _paginator.Source; }
        }
    }
}
