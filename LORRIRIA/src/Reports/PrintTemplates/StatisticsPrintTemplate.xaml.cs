/*
 * Code-behind for the statistics print template; it only loads the XAML markup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace LORRIRIA.Reports.PrintTemplates
{
	public partial class StatisticsPrintTemplate : UserControl
	{
		public StatisticsPrintTemplate()
		{
			InitializeComponent();
		}
	}
}
