/*
 * Fills the signature area of a graph print template when its DataContext becomes an MTReport and
 * Secure.IsEnabled is true. For a signed report it shows accepted or rejected text with the
 * signer's names, user name and sign time, plus a meaning line built from the signature comment.
 * For an unsigned report it shows a not-signed notice and collapses the meaning line.
 */
using LORRIRIA.Reports.PrintTemplates;
using System.Windows;
using LORRIRIA.Security;
using LORRIRIA.Database;
using System.Windows.Controls;
using LORRIRIA.Properties;

namespace LORRIRIA.Reports.PrintTemplates
{
    /// <summary>
    /// Interaction logic for GraphPrintTemplate.xaml
    /// </summary>
    public partial class GraphPrintTemplate : UserControl
    {
        public GraphPrintTemplate()
        {
            InitializeComponent();

            DataContextChanged += GraphPrintTemplate_DataContextChanged;
        }

        void GraphPrintTemplate_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            MTReport report = DataContext as MTReport;

            // Any other DataContext, or security turned off, leaves both text blocks as the XAML
            // defines them.
            if (report != null && Secure.IsEnabled)
            {
                if (report.SignedUser != null)
                {
                    Signature signature = report.SignedUser;
                    string format = signature.ChangesAccepted ? LORRIRIA.Properties.Resources.ElectronicSignatureAcceptedText : LORRIRIA.Properties.Resources.ElectronicSignatureRejectedText;

                    // Placeholders {0} to {3} receive first name, last name, user name and sign
                    // time, in that order.
                    txtSig.Text = string.Format(format, signature.FirstName, signature.LastName, signature.UserName, signature.SignTime);
                    txtReason.Text = string.Format(LORRIRIA.Properties.Resources.ElectronicSignatureMeaningFormat, signature.Comment);
                }
                else
                {
                    txtSig.Text = LORRIRIA.Properties.Resources.ReportNotSigned;
                    // With no signature there is no comment to show, so the meaning line takes no
                    // space.
                    txtReason.Visibility = Visibility.Collapsed;
                }
            }
        }
    }
}
