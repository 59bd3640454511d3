/*
 * Shows the given items in a list under a title, with an optional description text, and exposes
 * the list's single and multiple selection for the caller to read after the dialog closes.
 */
namespace LORRIRIA.Controls
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// Interaction logic for ListSelectionDialog.xaml
    /// </summary>
    public partial class ListSelectionDialog : Window
    {
        public ListSelectionDialog(IEnumerable<object> items, string title, bool showDescriptions)
        {
            this.InitializeComponent();
            this.list.ItemsSource = items;
            this.Title = title;

            // Collapsed rather than Hidden, so the description takes no layout space when turned
            // off.
            this.descriptionText.Visibility = showDescriptions ? Visibility.Visible : Visibility.Collapsed;
        }

        public object SelectedItem
        {
            get { return this.list.SelectedItem; }
        }

        public IList SelectedItems
        {
            get { return this.list.SelectedItems; }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // In a window opened with ShowDialog, setting DialogResult to true closes it and makes
            // that call return true.
            this.DialogResult = true;
        }
    }
}
