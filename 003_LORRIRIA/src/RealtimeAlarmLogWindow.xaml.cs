using ObdaLio;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace LORRIRIA
{
    public partial class RealtimeAlarmLogWindow : IconlessWindow
    {
        public RealtimeAlarmLogWindow()
        {
            InitializeComponent();
        }
        private void CloseCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            ProcessClose();
        }
        /// <summary>
        /// Focus entering a row's controls selects that row.
        /// </summary>
        protected void SelectCurrentItem(object sender, KeyboardFocusChangedEventArgs e)
        {
            ((ListBoxItem)sender).IsSelected = true;
        }
        private void IconlessWindow_Closing(object sender, CancelEventArgs e)
        {
            // Cancel so the window can be shown again later.
            e.Cancel = true;
            ProcessClose();
        }
        private void ProcessClose()
        {
            // Both close paths persist settings here.
            Properties.Settings.Default.Save();
            base.Hide();
        }
    }
}
