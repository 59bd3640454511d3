/*
 * Prints a graph as one page: the constructor binds a GraphPrintTemplate to the graph and wraps it
 * in a Border sized to the page. The base class's padding and page-size hooks resize that Border.
 * GetPage lays it out at the current size and returns it as the page's content. The legend can be
 * shown or hidden again after construction.
 */
using LORRIRIA.Reports.Graph;
using LORRIRIA.Reports.PrintTemplates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace LORRIRIA.Printing
{
    public class MTGraphPaginator : ReportPaginator
    {
        private Border _template;
        private GraphPrintTemplate _graphPrintTemplate;

        public MTGraphPaginator(MTGraph graph, Size pageSize, Thickness padding,bool showLegend) : base(graph, pageSize, padding)
        {
            _graphPrintTemplate = new GraphPrintTemplate { DataContext = graph };
            _template = new Border
            {
                Child = _graphPrintTemplate,
                Height = pageSize.Height,
                Width = pageSize.Width,
                Padding = Padding
            };
            UpdateLegendVisibility(showLegend);
        }

        protected override void OnPaddingChanged()
        {
            // Returns while _template is still null, as before the constructor has built it; the
            // constructor copies Padding and PageSize itself.
            if (_template == null) return;
            _template.Padding = Padding;
        }

        protected override void OnPageSizeChanged()
        {
            if (_template == null) return;
            _template.Height = PageSize.Height;
            _template.Width = PageSize.Width;
        }

        public void UpdateLegendVisibility(bool showLegend)
        {
            // Collapsed rather than Hidden, so a hidden legend also takes no layout space.
            this._graphPrintTemplate.Legend.Visibility = showLegend ? Visibility.Visible : Visibility.Collapsed;
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            // Forces a layout pass at the current PageSize so the Border renders even though it is
            // never shown on screen.
            _template.Measure(PageSize);
            _template.Arrange(new Rect(PageSize));
            _template.UpdateLayout();
            return new DocumentPage(_template, PageSize, new Rect(0, 0, 0, 0), new Rect(PageSize));
        }
        public override bool IsPageCountValid => true;

        public override int PageCount => 1;

        protected override void OnDispose()
        {
            // Clears the binding so the template no longer refers to the graph.
            _graphPrintTemplate.DataContext = null;
        }
    }
}
