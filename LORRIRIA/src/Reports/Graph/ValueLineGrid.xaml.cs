using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace LORRIRIA.Reports.Graph
{
	/// <summary>
	/// Interaction logic for ValueLineGrid.xaml
	/// </summary>
	public partial class ValueLineGrid : UserControl
	{
		#region Constructors

		/// <summary>Initializes a new instance of the <see cref="ValueLineGrid" /> class.</summary>
		public ValueLineGrid()
		{
			InitializeComponent();
		}

		#endregion

		// The ValueLinesSource_Filter in the xaml needs a callback method name or it will just pass through the filter.
		private void ValueLinesSource_Filter(object sender, FilterEventArgs e)
		{
			var line = e.Item as ValueLine;
			// Anything that is not a ValueLine, including null, is hidden. A line shows only while
			// IsVisible holds, meaning both CanBeVisible and IsUserVisible.
			e.Accepted = line != null ? line.IsVisible : false;
		}
	}
}
