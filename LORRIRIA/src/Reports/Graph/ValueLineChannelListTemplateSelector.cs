using System.Windows;
using VelleNix.DeviceMessage;
using System.Windows.Controls;

namespace LORRIRIA.Reports.Graph
{
	/// <summary>
	/// Template selector for the channel list of the line selection & properties panel.
	/// </summary>
	public sealed class ValueLineChannelListTemplateSelector : ValueLineDataTemplateSelector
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
			// Determine if the line is a single-channel calculation.
			if (line is SingleChannelCalculatedValueLine)
			{
				// Get the template for a single-channel calc.
				return element.FindResource("SingleChannelCalculatedValueLine") as DataTemplate;
			}

			// Determine if the line is a multi-channel calculation.
			if (line is MultiChannelCalculatedValueLine)
			{
				// Get the template for a multi-channel calc.
				return element.FindResource("MultiChannelCalculatedValueLine") as DataTemplate;
			}

			// Return an empty template.
			return new DataTemplate();
		}

		#endregion
	}
}
