using System.Windows.Controls;

namespace LORRIRIA.Reports.PrintTemplates
{
    /// <summary>
    /// One printed page of a grid list document: label and value rows in MainPanel (label in
    /// column 0, value in column 2), the page number in FooterText.
    /// </summary>
    public partial class GridLayoutTemplate : UserControl
    {
        public GridLayoutTemplate()
        {
            InitializeComponent();
        }
    }
}
