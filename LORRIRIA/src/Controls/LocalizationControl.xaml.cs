/*
 * Turns the Text string into a sequence of labels and embedded controls in ControlPanel. Each
 * placeholder of one to three digits followed by '#' is replaced by the element at that index in
 * Controls, and the text between placeholders becomes trimmed labels. The content is rebuilt on
 * load, whenever Text changes, and whenever Controls changes while loaded. The collection handler
 * is attached on load and detached on unload.
 */
namespace LORRIRIA.Controls
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    [ContentProperty("Controls")]

    /// <summary>
    /// Interaction logic for LocalizationControl.xaml
    /// </summary>
    public partial class LocalizationControl : UserControl
    {
        public static readonly DependencyProperty ControlsProperty = DependencyProperty.Register(
            "Controls",
            typeof(ObservableCollection<FrameworkElement>),
            typeof(LocalizationControl),
            new PropertyMetadata(new ObservableCollection<FrameworkElement>()));

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text",
            typeof(string),
            typeof(LocalizationControl),
            new PropertyMetadata(string.Empty, OnTextChanged));

        public LocalizationControl()
        {
            // Gives each instance its own collection; without it every control would share the
            // single default collection created in the property metadata.
            this.SetValue(ControlsProperty, new ObservableCollection<FrameworkElement>());
            this.InitializeComponent();
        }

        public ObservableCollection<FrameworkElement> Controls
        {
            get { return (ObservableCollection<FrameworkElement>)this.GetValue(ControlsProperty); }
            set { this.SetValue(ControlsProperty, value); }
        }

        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var s = d as LocalizationControl;
            // The content can also be rebuilt before load, but it stays as it is while Controls is
            // still empty.
            s?.UpdateContent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.Controls.CollectionChanged += this.Controls_CollectionChanged;
            this.UpdateContent();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.Controls.CollectionChanged -= this.Controls_CollectionChanged;
        }

        private void Controls_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.UpdateContent();
        }

        private void UpdateContent()
        {
            // With no controls nothing is rebuilt, not even plain labels, so the panel keeps
            // whatever it held before.
            if (this.Controls.Count == 0)
            {
                return;
            }

            // The panel must be cleared first, because an element from Controls that is still a
            // child here cannot be added a second time.
            this.ControlPanel.Children.Clear();

            string remainingText = this.Text;
            const string RegexString = "[0-9]{1,3}#"; // numbers followed by # sign
            // Example: "Repeat every 0# days at 1#" gives the label "Repeat every", then
            // Controls[0], the label "days at", then Controls[1]. After that the remaining text is
            // empty and the loop ends.
            while (!string.IsNullOrWhiteSpace(remainingText))
            {
                string prefix = string.Empty;
                Match m = Regex.Match(remainingText, RegexString);
                if (m.Success)
                {
                    prefix = remainingText.Substring(0, m.Index);
                }
                else
                {
                    prefix = remainingText;
                }

                if (!string.IsNullOrWhiteSpace(prefix))
                {
                    Label label = new Label();
                    label.VerticalAlignment = VerticalAlignment.Center;
                    label.Margin = new Thickness(2.5, 0, 2.5, 0);
                    label.Content = prefix.Trim();
                    this.ControlPanel.Children.Add(label);
                }

                if (!m.Success)
                {
                    break;
                }

                const string RegexString2 = @"[0-9]{1,3}";
                // Takes only the digits of the match, so "12#" gives 12; with at most three
                // digits, int.Parse cannot overflow.
                int controlIndex = int.Parse(Regex.Match(m.Value, RegexString2).Value);
                // An index beyond Controls stops the whole loop. With two controls, "a 5# b" shows
                // only "a", and "b" is dropped.
                if (controlIndex >= this.Controls.Count)
                {
                    break;
                }

                FrameworkElement fe = this.Controls[controlIndex];
                // Resetting the margin on every rebuild undoes the edge zeroing applied to first
                // and last on an earlier pass.
                fe.Margin = new Thickness(2.5, 0, 2.5, 0);
                this.ControlPanel.Children.Add(fe);

                // Continues with the text just after the placeholder, so the next search starts
                // past it.
                remainingText = remainingText.Substring(m.Index + m.Length);
            }

            // Removes the outer margins of the first and last child so the content sits flush with
            // the panel edges. A single child gets both sides zeroed.
            if (this.ControlPanel.Children.Count > 0)
            {
                var children = this.ControlPanel.Children.OfType<FrameworkElement>();
                FrameworkElement first = children.First();
                var m = first.Margin;
                m.Left = 0;
                first.Margin = m;

                FrameworkElement last = children.Last();
                m = last.Margin;
                m.Right = 0;
                last.Margin = m;
            }
        }
    }
}
