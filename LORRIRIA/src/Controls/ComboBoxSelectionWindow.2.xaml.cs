/*
 * Shows a modal window where the user picks one of the given options from a combo box, and returns
 * that option or null. The static ShowDialog builds the window through the private constructor,
 * which fills the combo box, sets both captions and preselects the first option. The two click
 * handlers then end the dialog with a true or false result.
 */
using System.Collections;
using System.Windows;

namespace LORRIRIA.Controls
{
    /// <summary>
    /// Interaction logic for ComboBoxSelectionWindow.xaml
    /// </summary>
    public partial class ComboBoxSelectionWindow
    {
        private ComboBoxSelectionWindow(IEnumerable options, string windowCaption, string caption)
        {
            InitializeComponent();

            ComboBox.ItemsSource = options;
            Title = windowCaption;
            
            // A blank or whitespace-only caption collapses the caption element so it takes no
            // space.
            if (string.IsNullOrWhiteSpace(caption))
            {
                Caption.Visibility = Visibility.Collapsed;
            }
            else
            {
                Caption.Text = caption;
            }

            // Preselecting the first option means accepting without touching the combo box returns
            // that option; with no options the selection stays null.
            if (ComboBox.HasItems)
            {
                ComboBox.SelectedItem = ComboBox.Items[0];
            }
        }

        public static object ShowDialog(IEnumerable options, string windowCaption, string caption)
        {
            var dialog = new ComboBoxSelectionWindow(options, windowCaption, caption);
            
            // Any result other than true, such as cancelling or closing the window, yields null,
            // so callers cannot tell this apart from a selected null item.
            return dialog.ShowDialog() == true ? dialog.ComboBox.SelectedItem : null;
        }

        #region Event Handlers

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // A true DialogResult makes ShowDialog return the current combo box selection.
            DialogResult = true;
            Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        #endregion // Event Handlers
    }
}
