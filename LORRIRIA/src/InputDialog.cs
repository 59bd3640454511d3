using System.Windows;
using System.Windows.Controls;
using ObdaLio;

namespace LORRIRIA
{
    /// <summary>
    /// Asks for one line of text: the prompt above a text box that starts with the default text,
    /// then OK and Cancel. ShowDialog is true on OK, and Input holds the text.
    /// </summary>
    public class InputDialog : IconlessWindow
    {
        private readonly TextBox inputBox;

        public InputDialog(string prompt, string title, string defaultInput = "")
        {
            Title = title;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            inputBox = new TextBox { Text = defaultInput ?? string.Empty, MinWidth = 250, Margin = new Thickness(0, 4, 0, 8) };

            var okButton = new Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(4, 0, 0, 0) };
            okButton.Click += (sender, e) => DialogResult = true;
            var cancelButton = new Button { Content = LORRIRIA.Properties.Resources.Cancel, IsCancel = true, MinWidth = 75, Margin = new Thickness(4, 0, 0, 0) };

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);

            var panel = new StackPanel { Margin = new Thickness(8) };
            if (!string.IsNullOrEmpty(prompt))
            {
                panel.Children.Add(new TextBlock { Text = prompt });
            }
            panel.Children.Add(inputBox);
            panel.Children.Add(buttons);
            Content = panel;

            Loaded += (sender, e) =>
            {
                inputBox.SelectAll();
                inputBox.Focus();
            };
        }

        /// <summary>
        /// The text entered.
        /// </summary>
        public string Input
        {
            get { return inputBox.Text; }
        }
    }
}
