/*
 * Docking document window whose two constructors hand their arguments to the base window and then
 * load this class's XAML markup.
 */
using ActiproSoftware.Windows.Controls.Docking;
using System.Windows.Media;

namespace LORRIRIA.Reports
{
	public partial class ReadOnlyDocumentWindow : DocumentWindow
	{
		public ReadOnlyDocumentWindow(DockSite dockSite) : base(dockSite)
		{
			InitializeComponent();
		}

		public ReadOnlyDocumentWindow(DockSite dockSite, string name, string title, ImageSource imagesource, object content)
		: base(dockSite, name, title, imagesource, content)
		{
			InitializeComponent();
		}
	}
}
