using System.Windows;
using System.Windows.Controls;
using LORRIRIA.Security;

namespace LORRIRIA.Reports.PrintTemplates
{
    /// <summary>
    /// One printed page of a report's grid: the report's signature lines in HeaderPanel (its
    /// DataContext is the report), the column views in GridPanel, the page number in FooterText.
    /// </summary>
    public partial class GridPrintTemplate : UserControl
    {
        public GridPrintTemplate()
        {
            InitializeComponent();

            HeaderPanel.DataContextChanged += HeaderPanel_DataContextChanged;
        }

        void HeaderPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            MTReport report = HeaderPanel.DataContext as MTReport;

            if (report != null && Secure.IsEnabled)
            {
                txtSig.Visibility = txtReason.Visibility = Visibility.Visible;
                if (report.SignedUser != null)
                {
                    Signature signature = report.SignedUser;
                    string format = signature.ChangesAccepted ? LORRIRIA.Properties.Resources.ElectronicSignatureAcceptedText : LORRIRIA.Properties.Resources.ElectronicSignatureRejectedText;

                    txtSig.Text = string.Format(format, signature.FirstName, signature.LastName, signature.UserName, signature.SignTime);
                    txtReason.Text = string.Format(LORRIRIA.Properties.Resources.ElectronicSignatureMeaningFormat, signature.Comment);
                }
                else
                {
                    txtSig.Text = LORRIRIA.Properties.Resources.ReportNotSigned;
                    txtReason.Visibility = Visibility.Collapsed;
                }
            }
        }
    }
}
