/*
 * Lays out label and value rows for sources into fixed pages and assembles those pages into a
 * FixedDocument. AddPagesFromSource flattens the title, a separator line, the printed-date and
 * printed-by rows, and every section's subsections into a queue of row pairs. It then fills page
 * templates one row at a time, measuring after each addition and pushing a row that overflows onto
 * a new page. Each call appends to the shared _pageTemplates list, so several sources can be added
 * before GenerateDocument numbers all the pages together.
 */
using VelleNix;
using LORRIRIA.Printing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;

namespace LORRIRIA.Printing
{
    /// <summary>
    /// A null or whitespace Heading prints no heading row, and the subsection's entries follow
    /// straight on.
    /// </summary>
    public class GridListSubsection
    {
        public string Heading { get; set; }
        public IEnumerable<GridListEntry> Entries { get; set; }
    }

    public abstract class GridListDocumentGenerator<T>
    {
        private const int SectionMargin = 15;
        private const int SubsectionMargin = 5;
        private const int GridColumnSpacerWidth = 100;

        /// <summary>
        /// The time is captured once at construction, so every source added later shows the same
        /// printed date.
        /// </summary>
        private string _creationTime;
        private Rect _printablePageArea;
        private Func<T, string> _titleSelector;
        private List<LORRIRIA.Reports.PrintTemplates.GridLayoutTemplate> _pageTemplates;

        /// <summary>
        /// Subclasses supply the sections for a source, and AddPagesFromSource prints them in the
        /// order returned.
        /// </summary>
        protected abstract IEnumerable<IGridListSection<T>> GetSections(T source);

        public GridListDocumentGenerator(Rect printablePageArea, Func<T, string> titleSelector)
        {
            _creationTime = DateTime.Now.ToString(Helpers.GetDateTimeFormat()) + " " + VelleNix.MTTimeZone.GetSystemTimezoneAbbreviation();
            _printablePageArea = printablePageArea;
            _titleSelector = titleSelector;
            _pageTemplates = new List<LORRIRIA.Reports.PrintTemplates.GridLayoutTemplate>();
        }

        public void AddPagesFromSource(T source)
        {
            LORRIRIA.Reports.PrintTemplates.GridLayoutTemplate pageTemplate;
            var allItems = new List<Tuple<UIElement, UIElement>>();
            var entries = new List<GridListEntry>();
            var sections = GetSections(source);

            GridListEntry deviceEntry = new GridListEntry();
            deviceEntry.Name = LORRIRIA.Properties.Resources.PrintedDateColon;
            deviceEntry.Value = _creationTime;
            entries.Add(deviceEntry);
            // The printed-by row is added only when security is enabled.
            if (Security.Secure.IsEnabled)
            {
                GridListEntry driverEntry = new GridListEntry();
                driverEntry.Name = LORRIRIA.Properties.Resources.PrintedByColon;
                driverEntry.Value = Security.Secure.CurrentUserName;
                entries.Add(driverEntry);
            }

            var header = new TextBlock();
            header.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            header.FontWeight = FontWeights.Bold;
            header.FontSize += 3;
            header.Text = _titleSelector(source);

            var horizontalLine = new System.Windows.Controls.Separator();
            horizontalLine.BorderThickness = new Thickness(1);
            horizontalLine.BorderBrush = Brushes.Black;

            // The title and the separator span the three grid columns, while rows use column 0 for
            // the label and column 2 for the value.
            Grid.SetColumnSpan(header, 3);
            Grid.SetColumnSpan(horizontalLine, 3);

            // A null second item marks a full-width row that has no value cell.
            allItems.Add(new Tuple<UIElement, UIElement>(header, null));
            allItems.Add(new Tuple<UIElement, UIElement>(horizontalLine, null));
            foreach (var entry in entries)
            {
                var label = new TextBlock();
                var value = new TextBlock();

                label.HorizontalAlignment = value.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                label.Text = entry.Name;
                value.Text = entry.Value;

                Grid.SetColumn(label, 0);
                Grid.SetColumn(value, 2);

                allItems.Add(new Tuple<UIElement, UIElement>(label, value));
            }

            foreach (var section in sections)
            {
                var heading = new TextBlock();
                heading.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                heading.FontWeight = FontWeights.Bold;
                heading.FontSize += 2;
                heading.Text = section.Heading;
                heading.Margin = new Thickness(0, SectionMargin, 0, 0);
                Grid.SetColumnSpan(heading, 3);
                allItems.Add(new Tuple<UIElement, UIElement>(heading, null));

                // The flag starts false so the first subsection's first row gets no extra margin
                // below the section heading. It is set true after each subsection so the next
                // subsection's first row is indented by SubsectionMargin. A heading row clears it
                // because the heading carries its own margin.
                bool firstSection = false;
                foreach (var subsection in section.GetSubsections(source))
                {
                    if (!string.IsNullOrWhiteSpace(subsection.Heading))
                    {
                        var childHeading = new TextBlock();
                        childHeading.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                        childHeading.FontWeight = FontWeights.Bold;
                        childHeading.Text = subsection.Heading;
                        childHeading.Margin = new Thickness(0, SubsectionMargin, 0, 0);
                        Grid.SetColumnSpan(childHeading, 3);
                        allItems.Add(new Tuple<UIElement, UIElement>(childHeading, null));
                        firstSection = false;
                    }

                    foreach (var entry in subsection.Entries)
                    {
                        var label = new TextBlock();
                        var value = new TextBlock();

                        label.HorizontalAlignment = value.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                        label.Text = entry.Name;
                        value.Text = entry.Value;
                        if (firstSection)
                        {
                            firstSection = false;
                            label.Margin = new Thickness(0, SubsectionMargin, 0, 0);
                            value.Margin = new Thickness(0, SubsectionMargin, 0, 0);
                        }
                        Grid.SetColumn(label, 0);
                        Grid.SetColumn(value, 2);

                        allItems.Add(new Tuple<UIElement, UIElement>(label, value));
                    }
                    firstSection = true;
                }
            }

            // Every source adds at least its title row, so at least one page is created per call.
            do
            {
                pageTemplate = new LORRIRIA.Reports.PrintTemplates.GridLayoutTemplate();
                pageTemplate.MainPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                Grid.SetIsSharedSizeScope(pageTemplate.MainPanel, true);

                // A new template measures small, so rows are added until the last measure exceeds
                // the page height or the queue is empty.
                while (pageTemplate.DesiredSize.Height < _printablePageArea.Size.Height && allItems.Count > 0)
                {
                    var tuple = allItems.First();
                    var rowHeader = tuple.Item1;
                    var value = tuple.Item2;
                    pageTemplate.MainPanel.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                    int rowIndex = pageTemplate.MainPanel.RowDefinitions.Count - 1;
                    Grid.SetRow(rowHeader, rowIndex);
                    pageTemplate.MainPanel.Children.Add(rowHeader);

                    if (value != null)
                    {
                        Grid.SetRow(value, rowIndex);
                        pageTemplate.MainPanel.Children.Add(value);
                    }

                    pageTemplate.UpdateLayout();
                    // Measuring with unbounded size gives the content's natural height, which is
                    // compared with the printable height.
                    pageTemplate.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    // An overflowing row is removed again and stays at the head of the queue.
                    // Because DesiredSize still reflects the overflow, the inner loop ends and
                    // that row starts the next page.
                    if (pageTemplate.DesiredSize.Height > _printablePageArea.Size.Height)
                    {
                        pageTemplate.MainPanel.Children.Remove(rowHeader);
                        pageTemplate.MainPanel.Children.Remove(value);
                        pageTemplate.MainPanel.RowDefinitions.RemoveAt(rowIndex);
                    }
                    else
                    {
                        // A row leaves the queue only once it fits on the current page.
                        allItems.RemoveAt(0);
                    }
                }

                _pageTemplates.Add(pageTemplate);
            } while (allItems.Count > 0);
        }

        public FixedDocument GenerateDocument()
        {
            var doc = new FixedDocument();
            doc.DocumentPaginator.PageSize = _printablePageArea.Size;

            FixedPage page;
            PageContent content;
            var pageNum = 1;
            // The total counts pages from every source added so far, so footers read page n of the
            // whole document.
            var pageCount = _pageTemplates.Count;
            foreach (var pageTemplate in _pageTemplates)
            {
                page = new FixedPage();
                page.Width = _printablePageArea.Size.Width;
                page.Children.Add(pageTemplate);
                // The page is measured and arranged into the printable area, and the template is
                // then sized to the page's actual dimensions.
                page.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                page.Arrange(_printablePageArea);
                pageTemplate.Width = page.ActualWidth;
                pageTemplate.Height = page.ActualHeight;

                content = new PageContent();
                content.Width = _printablePageArea.Size.Width;
                ((IAddChild)content).AddChild(page);
                doc.Pages.Add(content);
                // Post-increment numbers the pages from 1, and the layout update afterwards lays
                // out the new footer text.
                pageTemplate.FooterText.Text = string.Format(Properties.PrintingRes.PageNumFormat, pageNum++, pageCount);
                pageTemplate.UpdateLayout();
            }

            return doc;
        }
    }
}
