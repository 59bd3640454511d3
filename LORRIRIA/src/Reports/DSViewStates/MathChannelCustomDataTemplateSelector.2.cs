/*
 * Shows the resource template named "SterilizationSingleChannelTemplate" for
 * SterilizationSingleMathChannel items in a FrameworkElement container. Any other item, or a null
 * item, gets an empty DataTemplate.
 */
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Reports.DSViewStates
{
    public class MathChannelCustomDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var window = container as FrameworkElement;
            return window != null && item != null && item is SterilizationSingleMathChannel ? window.FindResource("SterilizationSingleChannelTemplate") as DataTemplate : new DataTemplate();
        }
    }
}
