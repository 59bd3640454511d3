using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Reports.Graph
{
	/// <summary>
	/// Interaction logic for ValueLinePropertyPanel.xaml
	/// </summary>
	public partial class ValueLinePropertyPanel : UserControl
	{
		#region Constructors

		/// <summary>Initializes a new instance of the <see cref="ValueLinePropertyPanel" /> class.</summary>
		public ValueLinePropertyPanel()
		{
			// Loads the XAML markup; the panel declares no content of its own.
			InitializeComponent();
		}

		#endregion
	}
}
