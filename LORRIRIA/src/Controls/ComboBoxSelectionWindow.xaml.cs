namespace LORRIRIA.Controls
{
    using System.Collections;
    using System.Windows;

    /// <summary>
    /// A dialog with a combo box. This is a simplified version of <see cref="ListSelectionDialog"/>.
    /// </summary>
    public partial class ComboBoxSelectionWindow : Window
    {
        /// <summary>
        /// Private constructor for ShowDialog. It is really bad to instantiate the window externally.
        /// </summary>
        private ComboBoxSelectionWindow(IEnumerable options, string windowCaption, string caption)
        {
            this.InitializeComponent();

            // The sequence is used as given, so later changes to it reach the combo box only if it
            // raises collection notifications.
            this.ComboBox.ItemsSource = options;
            this.Title = windowCaption;

            // A blank or whitespace caption hides the text block, so no empty row takes space
            // above the combo box.
            if (string.IsNullOrWhiteSpace(caption))
            {
                this.Caption.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.Caption.Text = caption;
            }

            // Preselecting the first item lets OK return a value without the user touching the
            // list; with no options the result is null.
            if (this.ComboBox.HasItems)
            {
                this.ComboBox.SelectedItem = this.ComboBox.Items[0];
            }
        }

        public static object ShowDialog(IEnumerable options, string windowCaption, string caption)
        {
            var window = new ComboBoxSelectionWindow(options, windowCaption, caption);
            // Cancel, closing the window or an empty list all yield null, so null cannot tell
            // "nothing chosen" from a null item.
            return window.ShowDialog() == true ? window.ComboBox.SelectedItem : null;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
