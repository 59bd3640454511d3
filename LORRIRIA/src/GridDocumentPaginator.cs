/*
 * Adapts a GridPaginator to WPF's DocumentPaginator by forwarding each page request, the page
 * size, the validity flag and the source to it; the page count it reports is the outer paginator's
 * horizontal page count.
 */
using System.Windows;
using System.Windows.Documents;
using LORRIRIA.Printing;

internal sealed class GridDocumentPaginator<T> : DocumentPaginator
{
	private GridPaginator<T> outer;

	public GridDocumentPaginator(GridPaginator<T> outer)
	{
		this.outer = outer;
	}

	public override DocumentPage GetPage(int pageNumber)
	{
		return outer.GetPage(pageNumber);
	}

	public override bool IsPageCountValid
	{
		get
		{
			return outer.IsPageCountValid;
		}
	}

	public override int PageCount
	{
		get
		{
			return outer.PageCountHorizontal;
		}
	}

	public override Size PageSize
	{
		get
		{
			return outer.PageSize;
		}
		set
		{
			outer.PageSize = value;
		}
	}

	public override IDocumentPaginatorSource Source
	{
		get
		{
			return outer.Source;
		}
	}
}
