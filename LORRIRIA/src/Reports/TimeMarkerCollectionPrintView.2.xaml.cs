/*
 * Code-behind that only loads the XAML of a time marker collection print view.
 */
using System.Windows.Controls;

namespace LORRIRIA.Reports
{
    public partial class TimeMarkerCollectionPrintView : UserControl
    {
        public TimeMarkerCollectionPrintView()
        {
            InitializeComponent();
        }
    }
}
