/*
 * Drops duplicate graph providers from a bound sequence before printing, keeping the first of each
 * group that matches on unit, title, visibility, line colour and thickness, device serial number
 * and channel index, plus a similarity check for math channels. One shared instance serves as the
 * converter, and converting back is not supported.
 */
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Graph;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace LORRIRIA.Reports.PrintTemplates
{
	public sealed class ProviderListPrintConverter : IValueConverter
	{
		#region Singleton Pattern

		static readonly ProviderListPrintConverter instance = new ProviderListPrintConverter();

		/// <summary>
		/// Gets the single instance of this class.
		/// </summary>
		public static ProviderListPrintConverter Instance
		{
			get { return instance; }
		}

		#endregion

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var sources = value as IEnumerable<DataGraphProvider>;
			// Input that is not a provider sequence returns Binding.DoNothing, so the binding
			// leaves the target's current value unchanged.
			if (sources == null)
				return Binding.DoNothing;
			var uniqueProviders = new List<DataGraphProvider>();
			foreach (var provider in sources)
			{
				// Each provider is compared with every one kept so far, so the work grows with the
				// square of the count.
				if (!uniqueProviders.Any(a => a.View.Unit == provider.View.Unit &&
											 a.View.Title == provider.View.Title &&
											 a.Visible == provider.Visible &&
											 a.LineColor == provider.LineColor &&
											 a.LineThickness == provider.LineThickness &&
											 (a.View as DatasetViewState)?.Dataset?.Device?.SerialNumber == (provider.View as DatasetViewState)?.Dataset?.Device?.SerialNumber &&
											 (a.View as DatasetViewState)?.ChannelIndex == (provider.View as DatasetViewState)?.ChannelIndex &&
											 (!(provider.View is ViewStateMathChannel) || (provider.View as ViewStateMathChannel).IsSimilarTo(a.View as ViewStateMathChannel)))
				)
					uniqueProviders.Add(provider);
			}
			return uniqueProviders;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}

	}
}
