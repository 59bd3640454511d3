using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// Interaction logic for CoolingFlagGrid.xaml
    /// </summary>
    public partial class CoolingFlagGrid : UserControl
    {
        /// <summary>
        /// Default CTOR.
        /// </summary>
        public CoolingFlagGrid()
        {
            // Columns and the Flags binding come from XAML; the DataContext must expose Flags.
            InitializeComponent();
        }
    }
}
