// Stand-in for Xceed.Wpf.Toolkit RichTextBox, RichTextBoxFormatBar and RichTextBoxFormatBarManager
// (Extended WPF Toolkit), which no registry here serves. The box is WPF's RichTextBox; the format bar is
// a tool bar of bold/italic/underline/list buttons that appears above the box while text is selected.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/wpf/2008/toolkit", "Xceed.Wpf.Toolkit")]
[assembly: XmlnsPrefix("http://schemas.xceed.com/wpf/xaml/toolkit", "xctk")]

namespace Xceed.Wpf.Toolkit
{
    public class RichTextBox : System.Windows.Controls.RichTextBox
    {
    }

    public interface IRichTextBoxFormatBar
    {
        System.Windows.Controls.RichTextBox Target { get; set; }
    }

    public class RichTextBoxFormatBar : ToolBar, IRichTextBoxFormatBar
    {
        private System.Windows.Controls.RichTextBox target;

        public RichTextBoxFormatBar()
        {
            Add("B", EditingCommands.ToggleBold, FontWeights.Bold, FontStyles.Normal);
            Add("I", EditingCommands.ToggleItalic, FontWeights.Normal, FontStyles.Italic);
            Add("U", EditingCommands.ToggleUnderline, FontWeights.Normal, FontStyles.Normal);
            Add("\u2022", EditingCommands.ToggleBullets, FontWeights.Normal, FontStyles.Normal);
            Add("1.", EditingCommands.ToggleNumbering, FontWeights.Normal, FontStyles.Normal);
        }

        public System.Windows.Controls.RichTextBox Target
        {
            get => target;
            set
            {
                target = value;
                foreach (object item in Items)
                {
                    if (item is ButtonBase button)
                    {
                        button.CommandTarget = value;
                    }
                }
            }
        }

        private void Add(string text, RoutedUICommand command, FontWeight weight, FontStyle style)
        {
            Items.Add(new Button { Content = text, Command = command, ToolTip = command.Text, FontWeight = weight, FontStyle = style, Focusable = false });
        }
    }

    public static class RichTextBoxFormatBarManager
    {
        public static readonly DependencyProperty FormatBarProperty = DependencyProperty.RegisterAttached(
            "FormatBar", typeof(IRichTextBoxFormatBar), typeof(RichTextBoxFormatBarManager), new PropertyMetadata(null, OnFormatBarChanged));

        private static readonly DependencyProperty PopupProperty = DependencyProperty.RegisterAttached(
            "Popup", typeof(Popup), typeof(RichTextBoxFormatBarManager));

        public static IRichTextBoxFormatBar GetFormatBar(DependencyObject element) => (IRichTextBoxFormatBar)element.GetValue(FormatBarProperty);

        public static void SetFormatBar(DependencyObject element, IRichTextBoxFormatBar value) => element.SetValue(FormatBarProperty, value);

        private static void OnFormatBarChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is System.Windows.Controls.RichTextBox box))
            {
                return;
            }
            if (box.GetValue(PopupProperty) is Popup old)
            {
                old.IsOpen = false;
                old.Child = null;
                box.SelectionChanged -= Box_SelectionChanged;
                box.LostKeyboardFocus -= Box_LostKeyboardFocus;
                box.ClearValue(PopupProperty);
            }
            if (e.OldValue is IRichTextBoxFormatBar oldBar)
            {
                oldBar.Target = null;
            }
            if (e.NewValue is IRichTextBoxFormatBar bar)
            {
                bar.Target = box;
                var popup = new Popup
                {
                    Child = bar as UIElement,
                    PlacementTarget = box,
                    Placement = PlacementMode.Top,
                    StaysOpen = true,
                    AllowsTransparency = true,
                };
                box.SetValue(PopupProperty, popup);
                box.SelectionChanged += Box_SelectionChanged;
                box.LostKeyboardFocus += Box_LostKeyboardFocus;
            }
        }

        private static void Box_SelectionChanged(object sender, RoutedEventArgs e)
        {
            var box = (System.Windows.Controls.RichTextBox)sender;
            if (box.GetValue(PopupProperty) is Popup popup)
            {
                popup.IsOpen = !box.Selection.IsEmpty;
            }
        }

        private static void Box_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var box = (System.Windows.Controls.RichTextBox)sender;
            if (box.GetValue(PopupProperty) is Popup popup && !(popup.Child?.IsKeyboardFocusWithin ?? false))
            {
                popup.IsOpen = false;
            }
        }
    }
}
