using System.Windows.Controls;

namespace LORRIRIA.Security.Legacy
{
    /// <summary>
    /// Interaction logic for AuditTrailGrid.xaml
    /// </summary>
    public partial class AuditTrailGrid : UserControl
    {
        /// <summary>
        /// The matching XAML shows its DataView in a read-only grid.
        /// </summary>
        public AuditTrailGrid()
        {
            InitializeComponent();
        }
    }
}
