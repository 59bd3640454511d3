/*
 * Code-behind that only loads the XAML of a time marker collection property panel.
 */
using System.Windows.Controls;

namespace LORRIRIA.Reports
{
    public partial class TimeMarkerCollectionPropertyPanel : UserControl
    {
        public TimeMarkerCollectionPropertyPanel()
        {
            InitializeComponent();
        }
    }
}
