using System.Windows;

namespace LORRIRIA.Reports.Graph
{
    /// <summary>
    /// A template selector for displaying multi channel and single channel calc channels on the specify lines screen
    /// </summary>
    public sealed class ValueLineChannelListTemplateSelector : ValueLineDataTemplateSelector
    {
        /// <summary>
        /// Gets the template given a set of criteria
        /// </summary>
        /// <param name="element">The parent element</param>
        /// <param name="line">The value line to find a template for</param>
        /// <returns>Selected template</returns>
        protected override DataTemplate GetTemplate(FrameworkElement element, ValueLine line)
        {
            if (line is SingleChannelCalculatedValueLine)
            {
                // The resource is looked up from the element up through its ancestors. If it is
                // missing, FindResource throws; if it is not a DataTemplate, the "as" cast yields
                // null.
                return element.FindResource("SCCC_Template") as DataTemplate;
            }
            if (line is MultiChannelCalculatedValueLine)
            {
                return element.FindResource("MCCC_Template") as DataTemplate;
            }
            // Any other line types are shown with an empty template in the channel list.
            return new DataTemplate();
        }
    }
}
