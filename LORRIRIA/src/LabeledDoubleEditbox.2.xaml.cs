/*
 * User control that pairs an Actipro double edit box with a label, txtLabel, and exposes value,
 * format, range, step and spinner settings as its own dependency properties. Most of these take
 * their defaults from the Actipro control's registered metadata, and Value binds two-way by
 * default. UpdateInputSize runs on load and whenever the label's size changes after load. It sets
 * the label's and the edit box's right padding so that typed text stays clear of the label and of
 * the spinner.
 */
using ActiproSoftware.Windows.Controls.Editors;
using ActiproSoftware.Windows.Controls.Editors.Primitives;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for LabeledDoubleEditbox.xaml
    /// </summary>
    public partial class LabeledDoubleEditBox : UserControl
    {
        /// <summary>
        /// Collapsed by default; when the spinner is Visible, UpdateInputSize sets the label's
        /// right padding to the spinner's width.
        /// </summary>
        public readonly static DependencyProperty SpinnerVisibilityProperty =
            DependencyProperty.Register("SpinnerVisibility", typeof(SpinnerVisibility), typeof(LabeledDoubleEditBox), new PropertyMetadata(SpinnerVisibility.Collapsed));

        public readonly static DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(LabeledDoubleEditBox), new PropertyMetadata(string.Empty));

        /// <summary>
        /// The default is whatever PartEditBoxBase&lt;double?&gt;.Value defaults to, and
        /// BindsTwoWayByDefault lets a plain binding write edits back to its source.
        /// </summary>
        public readonly static DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(Nullable<double>), typeof(LabeledDoubleEditBox), new FrameworkPropertyMetadata(PartEditBoxBase<Nullable<double>>.ValueProperty.DefaultMetadata.DefaultValue) { BindsTwoWayByDefault = true });

        /// <summary>
        /// Format, Minimum, Maximum and SmallChange copy their defaults from DoubleEditBox's
        /// registered metadata, so unset values behave like those of a bare DoubleEditBox.
        /// </summary>
        public readonly static DependencyProperty FormatProperty =
            DependencyProperty.Register("Format", typeof(string), typeof(LabeledDoubleEditBox), new PropertyMetadata(DoubleEditBox.FormatProperty.DefaultMetadata.DefaultValue));

        public readonly static DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(LabeledDoubleEditBox), new PropertyMetadata(DoubleEditBox.MinimumProperty.DefaultMetadata.DefaultValue));

        public readonly static DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(LabeledDoubleEditBox), new PropertyMetadata(DoubleEditBox.MaximumProperty.DefaultMetadata.DefaultValue));

        public readonly static DependencyProperty SmallChangeProperty =
            DependencyProperty.Register("SmallChange", typeof(double), typeof(LabeledDoubleEditBox), new PropertyMetadata(DoubleEditBox.SmallChangeProperty.DefaultMetadata.DefaultValue));

        public LabeledDoubleEditBox()
        {
            InitializeComponent();
        }

        public SpinnerVisibility SpinnerVisibility
        {
            get { return (SpinnerVisibility)GetValue(SpinnerVisibilityProperty); }
            set { SetValue(SpinnerVisibilityProperty, value); }
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public Nullable<double> Value
        {
            get { return (Nullable<double>)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public string Format
        {
            get { return (string)GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double SmallChange
        {
            get { return (double)GetValue(SmallChangeProperty); }
            set { SetValue(SmallChangeProperty, value); }
        }

        private void UpdateInputSize()
        {
            if (SpinnerVisibility == SpinnerVisibility.Visible)
            {
                // This is captures the hard to access space that the actipro control uses for the spinner
                //  without actually using the Default Template or any private Apis
                // You can easily see this gap by changing the background color of txtEditBox. It will be a FAT Green border
                var padding = txtLabel.Padding;
                // PART_SpinnerPanel is looked up in the applied template. Its ActualWidth is only
                // meaningful after layout, which is why this method runs from Loaded and
                // SizeChanged.
                padding.Right = ((FrameworkElement)txtEditBox.Template.FindName("PART_SpinnerPanel", txtEditBox)).ActualWidth;
                txtLabel.Padding = padding;
            }

            // Update the Padding for the EditBox so a user doesn't type over the circle closing quote
            txtEditBox.Padding = new Thickness(txtEditBox.Padding.Left, txtEditBox.Padding.Top, txtLabel.ActualWidth - txtLabel.Padding.Right + 5, txtEditBox.Padding.Bottom);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            UpdateInputSize();
        }

        private void txtLabel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Before load the template parts and actual sizes are not ready, so earlier size
            // changes are ignored and OnLoaded does the first pass.
            if (IsLoaded)
            {
                UpdateInputSize();
            }
        }
    }
}
