/*
 * Code-behind for a WPF user control whose only logic is loading its XAML-declared content.
 */
namespace LORRIRIA.Reports {

    /// <summary>
    /// TimeMarkerCollectionPropertyPanel
    /// </summary>
    public partial class TimeMarkerCollectionPropertyPanel : System.Windows.Controls.UserControl {

        public TimeMarkerCollectionPropertyPanel() {
            InitializeComponent();
        }
    }
}
