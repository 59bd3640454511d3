/*
 * Shows the graph scale editor, with the window's bindings served by a GraphScaleManagementVM
 * built for the given graph.
 */
using System.Windows;
using ObdaLio;

namespace LORRIRIA.Reports.Graph
{
	/// <summary>
	///     Interaction logic for GraphScaleDialog.xaml
	/// </summary>
	public partial class GraphScaleDialog : IconlessWindow
	{
		private MTGraph graph;
		private GraphScaleManagementVM vm;

		public GraphScaleDialog(MTGraph report)
		{
			InitializeComponent();

			graph = report;
			vm = new GraphScaleManagementVM(report);
			DataContext = vm;
		}
	}
}
