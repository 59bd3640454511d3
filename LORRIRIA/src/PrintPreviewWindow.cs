/*
 * Shows a print preview by making the given view model the data context for the XAML bindings, and
 * closes the window when the close command runs.
 */
using LORRIRIA.Printing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace LORRIRIA
{
    public partial class PrintPreviewWindow : Window
    {
        private PrintPreviewViewModel _model;

        public PrintPreviewWindow(PrintPreviewViewModel model)
        {
            InitializeComponent();
            _model = model;

            this.DataContext = _model;
        }

        /// <summary>
        /// The sender is cast to Window, so this handler must be bound on the window itself.
        /// </summary>
        private void Close_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ((Window)sender).Close();
        }
    }
}
