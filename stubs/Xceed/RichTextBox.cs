// Stand-in for Xceed.Wpf.Toolkit RichTextBox, ITextFormatter, XamlFormatter, RichTextBoxFormatBar and
// RichTextBoxFormatBarManager (Extended WPF Toolkit), which no registry here serves. The box is WPF's
// RichTextBox whose bindable Text is its document written by its TextFormatter (XAML: a Section); the
// format bar is a tool bar of bold/italic/underline/list buttons that appears above the box while text is
// selected.
using System.IO;
using System.Text;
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
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(RichTextBox),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((RichTextBox)d).ShowText(),
                null, true, System.Windows.Data.UpdateSourceTrigger.LostFocus));

        private ITextFormatter textFormatter = new XamlFormatter();
        private bool syncing;

        /// <summary>The document as its TextFormatter writes it; setting it loads the document.</summary>
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ITextFormatter TextFormatter
        {
            get => textFormatter;
            set
            {
                textFormatter = value;
                ShowText();
            }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (!syncing)
            {
                syncing = true;
                SetCurrentValue(TextProperty, TextFormatter.GetText(Document));
                syncing = false;
            }
        }

        private void ShowText()
        {
            if (!syncing)
            {
                syncing = true;
                TextFormatter.SetText(Document, Text);
                syncing = false;
            }
        }
    }

    public interface ITextFormatter
    {
        string GetText(FlowDocument document);

        void SetText(FlowDocument document, string text);
    }

    /// <summary>Writes and reads the document as WPF's XAML text format, whose root is a Section.</summary>
    public class XamlFormatter : ITextFormatter
    {
        public string GetText(FlowDocument document)
        {
            using (var stream = new MemoryStream())
            {
                new TextRange(document.ContentStart, document.ContentEnd).Save(stream, DataFormats.Xaml);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public void SetText(FlowDocument document, string text)
        {
            var range = new TextRange(document.ContentStart, document.ContentEnd);
            if (string.IsNullOrEmpty(text))
            {
                range.Text = string.Empty;
                return;
            }
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(text)))
            {
                range.Load(stream, DataFormats.Xaml);
            }
        }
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
