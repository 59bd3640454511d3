using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Reports.Graph
{
	/// <summary>
	/// Base class for manage the setting a property panel's data template based on the line and element placement.
	/// </summary>
	public abstract class ValueLineDataTemplateSelector : DataTemplateSelector
	{
		#region Methods

		/// <summary>
		/// Overriding this in order to set a custom template based on the item type.
		/// Can specify different templates if the item is a channel versus a derived settings.
		/// </summary>
		/// <param name="item">The item to display.</param>
		/// <param name="container">The element this will be listed in.  Allows determining if the element this is in is in a combobox, itemscontrol, etc.</param>
		/// <returns>The desired data template.</returns>
		public override DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
		{
			// Get the framework element (UI representation).
			FrameworkElement element = container as FrameworkElement;

			// Determine if the container is a framework element (it should ALWAYS be).
			if (element != null)
			{
				// Determine if the item is a valid value line view model.
				if (item != null && item is ValueLineVM)
				{
					// Return the desired template.
					return GetTemplate(element, (item as ValueLineVM).Item);
				}
			}

			// Return an empty template.
			return new DataTemplate();
		}

		/// <summary>
		/// Called only when the container is a FrameworkElement and the item is a ValueLineVM; line
		/// is that view model's Item. The overrides shown return an empty DataTemplate for line
		/// types they do not handle, not null.
		/// </summary>
		protected abstract DataTemplate GetTemplate(FrameworkElement element, ValueLine line);

		#endregion
	}
}
