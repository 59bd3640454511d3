/*
 * A window whose close is turned into a hide, so one instance can be shown again; its command
 * binding closes it through that same path.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using ObdaLio;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for ErrorDialog.xaml
    /// </summary>
    public partial class ErrorDialog : IconlessWindow
    {
        public ErrorDialog()
        {
            InitializeComponent();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling keeps the instance and its state alive.
            e.Cancel = true;
            Hide();
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }
    }
}
