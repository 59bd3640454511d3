using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Printing;
using MTCommon;
using System.Windows.Xps.Serialization;
using System.Windows.Xps;
using LORRIRIA.Properties;
using LORRIRIA.Reports.PrintTemplates;

namespace LORRIRIA
{
    public partial class ReportPropertiesWindow : Window
    {
        public ReportPropertiesWindow()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        #region Printing Methods

        TextBlock CreateTitleText(string text)
        {
            TextBlock tb = new TextBlock()
            {
                Text = text,
                Margin = new Thickness(0.0, 30.0, 0.0, 0.0),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                FontSize = 23,
            };

            return tb;
        }
        #endregion Printing Methods

        private class PrintPageBuilder
        {
            public PrintPageBuilder(Size size, PrintCapabilities printCaps)
            {
                //create document and hook up paginator in order to calculate how large the page template will be
                document = new FixedDocument();
                document.DocumentPaginator.PageSize = size;

                currentPage = new FixedPage();
                currentPage.Width = size.Width;

                //create the page template
                currentPageTemplate = new Reports.PrintTemplates.ReportPropertiesPrintTemplate();

                this.size = size;
                this.printCaps = printCaps;
            }

            //document
            readonly FixedDocument document;
            readonly List<Reports.PrintTemplates.ReportPropertiesPrintTemplate> printedPages = new List<Reports.PrintTemplates.ReportPropertiesPrintTemplate>();


            //current page
            FixedPage currentPage;
            Reports.PrintTemplates.ReportPropertiesPrintTemplate currentPageTemplate;


            //size of document
            readonly Size size;
            readonly PrintCapabilities printCaps;

            public DocumentPaginator Paginator
            {
                get { return document.DocumentPaginator; }
            }
            /// <summary>
            /// Adds the element to the current page, and if the page then grows taller than the
            /// printable size, closes that page and starts the next page with the element. An
            /// element taller than a whole page still goes on a page by itself, because a new page
            /// is never checked again.
            /// </summary>
            public void Add(UIElement element)
            {
                AddAndRemeasure(element);

                //determine if this element would cause the page to exceed the hardware print margin
                Size totalSize = currentPageTemplate.DesiredSize;
                if (totalSize.Height > this.size.Height)
                {
                    //remove child so that it isn't added to the final page being printed
                    currentPageTemplate.MainPanel.Children.Remove(element);

                    //finish the page
                    FinalizePage();

                    //move child to the new page
                    currentPageTemplate.MainPanel.Children.Add(element);
                }
            }

            /// <summary>
            /// Measures without keeping anything: the element is added, the page is measured, and
            /// the element is removed again, so the current page ends up as it was.
            /// </summary>
            public bool WillFit(UIElement element)
            {
                AddAndRemeasure(element);

                //determine if this element would cause the page to exceed the hardware print margin
                Size totalSize = currentPageTemplate.DesiredSize;
                bool willFit = totalSize.Height <= this.size.Height;

                //remove child from page
                currentPageTemplate.MainPanel.Children.Remove(element);

                return willFit;
            }

            private void AddAndRemeasure(UIElement element)
            {
                currentPageTemplate.MainPanel.Children.Add(element);

                //get new desired size
                currentPageTemplate.UpdateLayout();
                // Measuring with infinite space lets DesiredSize report the full height of the
                // content, not a height cut down to fit the page.
                currentPageTemplate.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }

            public void FinalizePage()
            {
                //note: printing follows this pattern of rendering https://msdn.microsoft.com/en-us/library/system.printing.printticket(v=vs.110).aspx
                currentPage.Children.Add(currentPageTemplate);


                // Set the size of the page contained within the document to be exactly as specified           
                currentPage.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                // Places the page at the origin of the printer's imageable area, so the content
                // starts inside the hardware margins.
                currentPage.Arrange(new Rect(new Point(printCaps.PageImageableArea.OriginWidth, printCaps.PageImageableArea.OriginHeight), this.size));

                // Sets the template to the size of the arranged page so that its footer sits at
                // the bottom of the page.
                currentPageTemplate.Width = currentPage.ActualWidth;
                currentPageTemplate.Height = currentPage.ActualHeight;

                PageContent pageContent = new PageContent();
                ((IAddChild)pageContent).AddChild(currentPage);
                pageContent.Width = document.DocumentPaginator.PageSize.Width;

                currentPageTemplate.UpdateLayout();

                //add page to doc
                document.Pages.Add(pageContent);

                //store printed page template for later number assignment
                printedPages.Add(currentPageTemplate);

                //start new page
                currentPage = new FixedPage();
                currentPageTemplate = new Reports.PrintTemplates.ReportPropertiesPrintTemplate();
            }

            /// <summary>
            /// Call this once, after the last Add, before printing. It closes any page that is
            /// still open and numbers every page as "n of total". A document with no elements still
            /// gets one empty page, so the total is never zero.
            /// </summary>
            public void UpdatePageNumbers()
            {
                //if there is a page template that hasn't been added to fixed doc, add it.
                if (printedPages.Count == 0 || currentPageTemplate.MainPanel.Children.Count > 0)
                    FinalizePage();

                //set page number
                int totalPages = printedPages.Count;
                // Numbering starts at 1 and follows the order in which pages were finalized. For
                // example, three pages read 1/3, 2/3 and 3/3.
                int pageNumber = 1;
                foreach (Reports.PrintTemplates.ReportPropertiesPrintTemplate template in printedPages)
                {
                    template.FooterText.Text = string.Format(PrintingRes.PageNumFormat, pageNumber++, totalPages);

                    //call updatelayout so that the child template item will be remeasured
                    template.UpdateLayout();
                }
            }
        }


    }
}
