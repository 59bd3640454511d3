using System.Windows;
using System.Windows.Input;
using LORRIRIA.Properties;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for ErrorDialog.xaml
    /// </summary>
    public partial class ErrorDialog
    {
        /// <summary>
        /// Cancelling the close and hiding instead keeps this instance alive, so the same window
        /// can be shown again.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            //turn the close action of an error handler window into a hide action.
            e.Cancel = true;
            Hide();
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e) { Close(); }
    }
}
