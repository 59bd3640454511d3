/*
 * Dialog window for editing a graph's scales: after the XAML components load, it keeps the given
 * graph and binds a new GraphScaleManagementVM built from it as the data context.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using MTCommon;
using MTCommon.Extensions;
using ObdaLio;
using ObdaLio.Helpers;
 using LORRIRIA.Properties;

namespace LORRIRIA.Reports.Graph
{
    /// <summary>
    /// Interaction logic for GraphScaleDialog.xaml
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
            // Assigned once the view model exists, so the XAML bindings resolve against it.
            DataContext = vm;
        }
    }
}
