using System.Windows.Controls;

namespace LORRIRIA.Reports.PrintTemplates
{
    /// <summary>
    /// One printed page of the report properties: the elements stacked in MainPanel, the page
    /// number in FooterText.
    /// </summary>
    public partial class ReportPropertiesPrintTemplate : UserControl
    {
        public ReportPropertiesPrintTemplate()
        {
            InitializeComponent();
        }
    }
}
