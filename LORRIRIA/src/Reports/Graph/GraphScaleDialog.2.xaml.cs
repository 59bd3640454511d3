/*
 * Dialog for editing a graph's time range and value ranges. Its data context is a
 * GraphScaleManagementVM built from the graph, which validates the input and applies it.
 */
using ActiproSoftware.Windows.Controls.Editors;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Reports.Graph
{
    /// <summary>
    /// Interaction logic for GraphScaleDialog.xaml
    /// </summary>
    public partial class GraphScaleDialog : ObdaLio.IconlessWindow
    {
        private MTGraph graph;
        private GraphScaleManagementVM vm;

        public GraphScaleDialog(MTGraph report)
        {
            InitializeComponent();

            graph = report;
            this.DataContext = vm = new GraphScaleManagementVM(report);
        }
    }
}
