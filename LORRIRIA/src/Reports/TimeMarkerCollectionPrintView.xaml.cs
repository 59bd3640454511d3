/*
 * WPF user control code-behind; all of its content and layout come from the paired XAML markup.
 */
namespace LORRIRIA.Reports {

    /// <summary>
    /// TimeMarkerCollectionPrintView
    /// </summary>
    public partial class TimeMarkerCollectionPrintView : System.Windows.Controls.UserControl {

        public TimeMarkerCollectionPrintView() {
            InitializeComponent();
        }
    }
}
