/*
 * Window that shows a print preview by using the supplied view model as its data context for
 * bindings.
 */
using ActiproSoftware.Windows.Controls.Ribbon;
using LORRIRIA.Properties;
using LORRIRIA.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for PrintPreviewWindow.xaml
    /// </summary>
    public partial class PrintPreviewWindow : Window
    {
        PrintPreviewViewModel _model = null;

        public PrintPreviewWindow(PrintPreviewViewModel model)
        {
            InitializeComponent();
            _model = model;
            this.DataContext = _model;
        }

        /// <summary>
        /// Handler for a command binding's Executed event. It casts the sender to Window, so the
        /// binding must sit on a window or the cast throws.
        /// </summary>
        private void Close_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ((Window)sender).Close();
        }
    }
}
