/*
 * Sends both the close command and the window's closing event to one step that saves the default
 * settings and hides the window instead of closing it.
 */
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Controls;
using ObdaLio;

namespace LORRIRIA {
    public partial class RealtimeAlarmLogWindow : IconlessWindow {

        #region | Event Methods |

        private void CloseCommandHandler(object sender, ExecutedRoutedEventArgs e) {
            ProcessClose();
        }

        /// <summary>
        /// The cast throws if this handler is attached to anything other than a ListBoxItem.
        /// </summary>
        protected void SelectCurrentItem(object sender, KeyboardFocusChangedEventArgs e) {
            ((ListBoxItem)sender).IsSelected = true;
        }

        private void IconlessWindow_Closing(object sender, CancelEventArgs e) {
            // Cancelling stops the close, so ProcessClose only hides the window.
            e.Cancel = true;
            ProcessClose();
        }

        #endregion

        private void ProcessClose() {
            Properties.Settings.Default.Save();
            Hide();
        }

    }
}
