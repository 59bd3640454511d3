using System.Windows;
using VelleNix.DeviceMessage;
using System.Windows.Controls;

namespace LORRIRIA.Reports.Graph
{
	/// <summary>
	/// Template selector for when a line's properties panel is displayed in the manage lines dialog.
	/// </summary>
	public sealed class ValueLineCustomDataTemplateSelector : ValueLineDataTemplateSelector
	{
		#region Methods

		/// <summary>
		/// Gets the desired template based on the specified line.
		/// </summary>
		/// <param name="element">The container element.</param>
		/// <param name="line">The line to apply.</param>
		/// <returns>The desired data template.</returns>
		protected override DataTemplate GetTemplate(FrameworkElement element, ValueLine line)
		{
			// Determine if the line is a fixed value line.
			if (line is FixedValueLine)
			{
				// Get & return the template.
				return element.FindResource("FixedValueLine") as DataTemplate;
			}

			// Check if the line is a MKT calc
			if (line is MeanKineticTemperatureValueLine)
			{
				// Get & return the template.
				return element.FindResource("MeanKineticTemperatureValueLine") as DataTemplate;
			}

			// Return an empty template.
			return new DataTemplate();
		}

		#endregion
	}
}
