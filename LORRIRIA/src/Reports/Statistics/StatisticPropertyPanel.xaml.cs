/*
 * Code-behind for a user control; its constructor only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace LORRIRIA.Reports.Statistics
{
    /// <summary>
    /// Interaction logic for StatisticPropertyPanel.xaml
    /// </summary>
    public partial class StatisticPropertyPanel : UserControl
    {
        public StatisticPropertyPanel()
        {
            InitializeComponent();
        }
    }
}
