/*
 * Chooses a WPF data template per item: SterilizationSingleMathChannel items get the
 * "DefaultMathChannelTemplate" resource, and everything else gets an empty template.
 */
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Reports.DSViewStates
{
    public class MathChannelCustomDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            if (element != null && item != null && item is SterilizationSingleMathChannel)
                return element.FindResource("DefaultMathChannelTemplate") as DataTemplate;

            // An empty template is returned instead of null, so other items and missing containers
            // render no content.
            return new DataTemplate();
        }
    }
}
