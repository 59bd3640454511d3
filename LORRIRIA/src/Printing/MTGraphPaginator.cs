/*
 * Renders a graph as a single printed page by wrapping a GraphPrintTemplate, bound to the graph,
 * in a Border sized to the page and padded. The base class's page-size and padding change hooks
 * are pushed onto that border. GetPage lays it out before returning it, and disposal clears the
 * template's binding to the graph.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;


using LORRIRIA.Reports;
using LORRIRIA.Reports.PrintTemplates;
using LORRIRIA.Reports.Graph;

namespace LORRIRIA.Printing
{
	/// <summary>
	/// Paginates a graph onto a single printed page.
	/// </summary>
	public class MTGraphPaginator : ReportPaginator
	{
		//-------------------------------------
		// Members
		//-------------------------------------
        private Border _template;
        private GraphPrintTemplate _graphPrintTemplate;

        public MTGraphPaginator(MTGraph graph, Size pageSize, Thickness padding, bool showLegend)
            : base(graph, pageSize, padding)
        {
            _graphPrintTemplate = new GraphPrintTemplate();
            _graphPrintTemplate.DataContext = graph;

            _template = new Border();
            _template.Child = _graphPrintTemplate;
            _template.Height = pageSize.Height;
            _template.Width = pageSize.Width;
            _template.Padding = Padding;

            UpdateLegendVisibility(showLegend);
        }

        protected override void OnPaddingChanged()
        {
            // _template stays null until the constructor body creates it, so a change arriving
            // earlier is skipped; the constructor then applies the current values itself.
            if (_template == null)
            {
                return;
            }
            _template.Padding = Padding;
        }


        protected override void OnPageSizeChanged()
        {
            if (_template == null)
            {
                return;
            }

            _template.Height = PageSize.Height;
            _template.Width = PageSize.Width;
        }

        public void UpdateLegendVisibility(bool showLegend)
        {
            _graphPrintTemplate.Legend.Visibility = showLegend == true ? Visibility.Visible : Visibility.Collapsed;
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            // pageNumber is ignored and every call returns the same border, laid out at the
            // current page size before it is handed out.
            _template.Measure(PageSize);
            _template.Arrange(new Rect(PageSize));
            _template.UpdateLayout();

            // The bleed box is empty and the content box covers the whole page.
            return new DocumentPage(_template, PageSize, new Rect(0.0, 0.0, 0.0, 0.0), new Rect(PageSize));
        }
       

        public override bool IsPageCountValid
        {
            get
            {
                return true;
            }
        }
       

        public override int PageCount
        {
            get
            {
                return 1;
            }
        }

        protected override void OnDispose()
        {
            _graphPrintTemplate.DataContext = null;
        }
    }
}
