using System.Windows;

namespace LORRIRIA.Reports.Graph
{
    /// <summary>
    /// A template selector for displaying fixed, mkt on the specify lines screen
    /// </summary>
    public sealed class ValueLineCustomDataTemplateSelector : ValueLineDataTemplateSelector
    {
        /// <summary>
        /// Gets the template given a set of criteria
        /// </summary>
        /// <param name="element">The parent element</param>
        /// <param name="line">The value line to find a template for</param>
        /// <returns>Selected template</returns>
        protected override DataTemplate GetTemplate(FrameworkElement element, ValueLine line)
        {
            if (line is FixedValueLine)
            {
                // Only fixed and MKT lines get a template here; calculated-channel lines are shown
                // empty.
                return element.FindResource("FVL_Template") as DataTemplate;
            }
            if (line is MeanKineticTemperatureValueLine)
            {
                return element.FindResource("MKTVL_Template") as DataTemplate;
            }
            return new DataTemplate();
        }
    }
}
