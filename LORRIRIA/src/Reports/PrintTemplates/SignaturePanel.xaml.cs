/*
 * Code-behind for the signature panel control; it only loads the XAML markup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace LORRIRIA.Reports.PrintTemplates
{
	public partial class SignaturePanel : UserControl
	{
		public SignaturePanel()
		{
			InitializeComponent();
		}
	}
}
