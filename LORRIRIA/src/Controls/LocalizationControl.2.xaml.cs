/*
 * Lays out a sentence template from Text as a row of labels with the elements of Controls placed
 * where %N placeholders appear, N being an index into Controls. UpdateContent rebuilds
 * ControlPanel from scratch whenever Text changes, the control loads, or Controls changes while
 * loaded. Controls is the XAML content property, so child elements written inside the control fill
 * that collection.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace LORRIRIA.Controls
{
    /// <summary>
    /// Interaction logic for LocalizationControl.xaml
    /// </summary>
    [ContentProperty("Controls")]
    public partial class LocalizationControl : UserControl
    {
        public LocalizationControl()
        {
            // The metadata default below is one collection shared by every instance, so each
            // instance sets its own before InitializeComponent, letting XAML content land in a
            // private collection.
            SetValue(ControlsProperty, new ObservableCollection<FrameworkElement>());

            InitializeComponent();
        }

        public static readonly DependencyProperty ControlsProperty = DependencyProperty.Register("Controls", typeof(ObservableCollection<FrameworkElement>), typeof(LocalizationControl),
            new PropertyMetadata(new ObservableCollection<FrameworkElement>()));

        /// <summary>
        /// Changing Text rebuilds the row through OnTextChanged.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(LocalizationControl), new PropertyMetadata(string.Empty, OnTextChanged));

        public ObservableCollection<FrameworkElement> Controls
        {
            get { return (ObservableCollection<FrameworkElement>)GetValue(ControlsProperty); }
            set { SetValue(ControlsProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = d as LocalizationControl;
            if (c != null)
            {
                c.UpdateContent();
            }
        }

        #region Event Handlers

        /// <summary>
        /// Children listed in XAML may be added after construction, so the row is built on load and
        /// collection changes are tracked only while loaded; unload removes the handler.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Controls.CollectionChanged += Controls_CollectionChanged;
            UpdateContent();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Controls.CollectionChanged -= Controls_CollectionChanged;
        }

        private void Controls_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateContent();
        }

        #endregion // Event Handlers

        /// <summary>
        /// For Text "Show %0 items from %1" with two controls, the loop adds label "Show",
        /// Controls[0], label "items from", Controls[1], then the outer margins are trimmed.
        /// </summary>
        private void UpdateContent()
        {
            // With no controls nothing is rebuilt, so existing children stay and the text is not
            // shown at all.
            if (Controls.Count == 0)
            {
                return;
            }

            // Clearing first detaches controls added by an earlier pass so they can be added
            // again.
            ControlPanel.Children.Clear();

            string restOfString = Text;

            while (!string.IsNullOrWhiteSpace(restOfString))
            {
                string firstPart = string.Empty;
                // A placeholder is % followed by one or more digits; the text before it becomes a
                // label.
                var match = Regex.Match(restOfString, @"%\d+");
                if (match.Success)
                {
                    firstPart = restOfString.Substring(0, match.Index);
                }
                else
                {
                    firstPart = restOfString;
                }

                // Whitespace-only text between placeholders produces no label, and label text is
                // trimmed.
                if (!string.IsNullOrWhiteSpace(firstPart))
                {
                    var label = new Label();
                    label.VerticalAlignment = VerticalAlignment.Center;
                    label.Margin = new Thickness(2.5, 0, 2.5, 0);
                    label.Content = firstPart.Trim();

                    ControlPanel.Children.Add(label);
                }

                if (!match.Success)
                {
                    break;
                }

                var controlIndex = int.Parse(Regex.Match(match.Value, @"\d+").Value);
                // A placeholder whose index is beyond Controls stops the loop, so any text after
                // it is not shown.
                if (controlIndex >= Controls.Count)
                {
                    break;
                }

                var control = Controls[controlIndex];
                // The element itself is placed in the panel, and its margin is overwritten to
                // match the label spacing.
                control.Margin = new Thickness(2.5, 0, 2.5, 0);
                ControlPanel.Children.Add(control);
                
                // Continue with the text after the placeholder, such as " items from %1" in the
                // example.
                restOfString = restOfString.Substring(match.Index + match.Length);
            }

            // Zeroing the first element's left margin and the last element's right margin keeps
            // the row flush with its surroundings; a single element loses both.
            if (ControlPanel.Children.Count > 0)
            {
                var controls = ControlPanel.Children.OfType<FrameworkElement>();

                var firstElement = controls.First();
                var firstMargin = firstElement.Margin;
                firstMargin.Left = 0;
                firstElement.Margin = firstMargin;

                var lastElement = controls.Last();
                var lastMargin = lastElement.Margin;
                lastMargin.Right = 0;
                lastElement.Margin = lastMargin;
            }
        }

    }
}
