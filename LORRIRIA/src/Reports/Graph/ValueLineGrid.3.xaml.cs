/*
 * Hosts the value-line grid and filters which lines its source shows.
 */
using LORRIRIA.Reports.Graph;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace LORRIRIA.Reports.Graph {
    /// <summary>
    /// Interaction logic for ValueLineGrid.xaml
    /// </summary>
    public partial class ValueLineGrid : UserControl {
        public ValueLineGrid() {
            InitializeComponent();
        }

        /// <summary>
        /// Accepts only ValueLine items whose IsVisible is true; null or other items are rejected.
        /// </summary>
        private void ValueLinesSource_Filter(object sender, FilterEventArgs e) {
            ValueLine line = e.Item as ValueLine;
            e.Accepted = line?.IsVisible ?? false;
        }

    }
}
