using System.Windows.Controls;

namespace LORRIRIA.Security.Legacy
{
    /// <summary>
    /// Interaction logic for AuditTrailGrid.xaml
    /// </summary>
    public partial class AuditTrailGrid : UserControl
    {
        /// <summary>
        /// The matching XAML holds only an empty Grid.
        /// </summary>
        public AuditTrailGrid()
        {
            InitializeComponent();
        }
    }
}
