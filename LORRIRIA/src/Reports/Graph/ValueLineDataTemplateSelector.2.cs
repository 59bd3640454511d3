namespace LORRIRIA.Reports.Graph
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// A data template selector used for choosing the specific type of <see cref="ValueLine"/> 
    /// </summary>
    public abstract class ValueLineDataTemplateSelector : DataTemplateSelector
    {
        #region Methods

        /// <summary>
        /// Selects a template for the given object
        /// </summary>
        /// <param name="item">The object to find a template for</param>
        /// <param name="container">The container requesting the selection</param>
        /// <returns>Selected template</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            if (element != null)
            {
                // Only value-line view models have a template chosen. Anything else, or a
                // container that is not a FrameworkElement, gets an empty template.
                if (item != null && item is ValueLineVM)
                {
                    return this.GetTemplate(element, (item as ValueLineVM).Item);
                }
            }
            // An empty template means nothing is shown, which avoids falling back to the default
            // ToString display.
            return new DataTemplate();
        }

        /// <summary>
        /// Gets the template given a set of criteria
        /// </summary>
        /// <param name="element">The parent element</param>
        /// <param name="line">The value line to find a template for</param>
        /// <returns>Selected template</returns>
        protected abstract DataTemplate GetTemplate(FrameworkElement element, ValueLine line);

        #endregion Methods
    }
}
