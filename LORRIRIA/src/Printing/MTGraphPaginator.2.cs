/*
 * Prints a graph as one fixed page by wrapping a print template bound to the graph in a border
 * sized to the page and padded by the base padding. Padding and page-size changes reported by the
 * base are copied into the border, and GetPage lays the border out before wrapping it in a
 * DocumentPage.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using LORRIRIA.Reports.Graph;
using LORRIRIA.Reports.PrintTemplates;

namespace LORRIRIA.Printing
{
    public class MTGraphPaginator : ReportPaginator
    {
        private Border _template;
        private GraphPrintTemplate _graphPrintTemplate;

        public MTGraphPaginator(MTGraph graph, Size pageSize, Thickness padding, bool showLegend)
            : base(graph, pageSize, padding)
        {
            _graphPrintTemplate = new GraphPrintTemplate {DataContext = graph};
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
            // Returns early while _template is still null, before the constructor body has built
            // it.
            if (_template == null)
                return;

            _template.Padding = Padding;
        }

        protected override void OnPageSizeChanged()
        {
            if (_template == null)
                return;

            _template.Height = PageSize.Height;
            _template.Width = PageSize.Width;
        }

        public void UpdateLegendVisibility(bool showLegend)
        {
            // Collapsed, rather than Hidden, lets the graph reclaim the legend's space.
            _graphPrintTemplate.Legend.Visibility = showLegend ? Visibility.Visible : Visibility.Collapsed;
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            // Measure, Arrange and UpdateLayout force a full layout pass at the page size before
            // capture; pageNumber is ignored because the count is always one.
            _template.Measure(PageSize);
            _template.Arrange(new Rect(PageSize));
            _template.UpdateLayout();
            // The bleed box is empty and the content box spans the whole page.
            return new DocumentPage(_template, PageSize, new Rect(0, 0, 0, 0), new Rect(PageSize));
        }

        public override bool IsPageCountValid
        {
            get { return true; }
        }

        public override int PageCount
        {
            get { return 1; }
        }

        protected override void OnDispose()
        {
            // Clearing DataContext breaks the template's bindings to the graph.
            _graphPrintTemplate.DataContext = null;
        }
    }
}
