/*
 * Shows the realtime alarm log in a window that hides rather than closes: the close command and
 * the Closing event both call ProcessClose, which saves user settings and hides. Selection changes
 * in the list are copied item by item into the view model's SelectedTriggers.
 */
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
        /// Keyboard focus landing in a list item also selects that item.
        /// </summary>
        protected void SelectCurrentItem(object sender, KeyboardFocusChangedEventArgs e)
        {
            ((ListBoxItem)sender).IsSelected = true;
        }
        /// <summary>
        /// The log's selection is the view model's SelectedTriggers, which Acknowledge and Clear
        /// current act on.
        /// </summary>
        private void TriggeredAlarms_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selected = ((RealTimeLogAlarmRuleViewModel)DataContext).SelectedTriggers;
            foreach (AlarmTriggeredViewModel alarm in e.RemovedItems)
                selected.Remove(alarm);
            foreach (AlarmTriggeredViewModel alarm in e.AddedItems)
                selected.Add(alarm);
        }
        private void IconlessWindow_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling keeps this window instance alive so it can be shown again.
            e.Cancel = true;
            ProcessClose();
        }
        private void ProcessClose()
        {
            Properties.Settings.Default.Save();
            base.Hide();
        }
    }
}
