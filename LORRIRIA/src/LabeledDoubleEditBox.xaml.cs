/*
 * Pairs a text label with an Actipro DoubleEditBox (txtEditBox) as one user control. Its
 * dependency properties are bound through the XAML to the editor. Most of them take their defaults
 * from the DoubleEditBox property metadata, so an unset property behaves like a plain editor.
 * UpdateInputSize runs when the control loads and whenever the label changes size. It sets the
 * editor's right padding from the label's width so that typed text stays clear of the label, and
 * it also makes room for the spinner when it is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows;
using ActiproSoftware.Windows.Controls.Editors;
using ActiproSoftware.Windows.Data;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for LabeledDoubleEditBox.xaml
    /// </summary>
    public partial class LabeledDoubleEditBox : UserControl
    {
        /// <summary>
        /// Defaults to HideWhenNotActive. Only the Visible setting makes UpdateInputSize reserve
        /// spinner width.
        /// </summary>
        public static readonly DependencyProperty SpinnerVisibilityProperty =
            DependencyProperty.Register("SpinnerVisibility", typeof(SpinnerVisibility), typeof(LabeledDoubleEditBox),
                                        new PropertyMetadata(SpinnerVisibility.HideWhenNotActive));

        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(LabeledDoubleEditBox),
                                        new PropertyMetadata(String.Empty));

        /// <summary>
        /// Bindings to Value are two-way unless a binding says otherwise. Null means no number
        /// entered.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double?), typeof(LabeledDoubleEditBox),
                        new FrameworkPropertyMetadata(DoubleEditBox.ValueProperty.DefaultMetadata.DefaultValue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault) { BindsTwoWayByDefault = true });

        public static readonly DependencyProperty FormatProperty =
            DependencyProperty.Register("Format", typeof(string), typeof(LabeledDoubleEditBox),
                        new PropertyMetadata(DoubleEditBox.FormatProperty.DefaultMetadata.DefaultValue));

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(LabeledDoubleEditBox),
                        new PropertyMetadata(DoubleEditBox.MinimumProperty.DefaultMetadata.DefaultValue));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(LabeledDoubleEditBox),
                        new PropertyMetadata(DoubleEditBox.MaximumProperty.DefaultMetadata.DefaultValue));

        public static readonly DependencyProperty SmallChangeProperty =
            DependencyProperty.Register("SmallChange", typeof(double), typeof(LabeledDoubleEditBox),
                        new PropertyMetadata(DoubleEditBox.SmallChangeProperty.DefaultMetadata.DefaultValue));

        /// <summary>
        /// Determines the visibility of the spinner depending on mouse and focus
        /// interaction with the control.
        /// </summary>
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

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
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
        /// <summary>
        /// XAML wires OnLoaded and txtLabel_SizeChanged to the handlers below.
        /// </summary>
        public LabeledDoubleEditBox()
        {
            InitializeComponent();
        }

        void UpdateInputSize()
        {
            // The spinner button's width is known only from the applied template, so the label's
            // right padding is widened to match it only when the spinner is always shown.
            if (SpinnerVisibility == SpinnerVisibility.Visible)
            {
                Thickness thickness = txtLabel.Padding;
                thickness.Right = ((FrameworkElement)txtEditBox.Template.FindName("SpinnerDownButton", txtEditBox)).ActualWidth;
                txtLabel.Padding = thickness;
            }

            // The editor's right padding is the label's width, minus the spinner padding added
            // above, plus 5. For example, a 60-wide label with a 16-wide spinner gives 60 - 16 + 5
            // = 49.
            txtEditBox.Padding = new Thickness(txtEditBox.Padding.Left, txtEditBox.Padding.Top, txtLabel.ActualWidth - txtLabel.Padding.Right + 5, txtEditBox.Padding.Bottom);
            
        }
        /// <summary>
        /// This is the first point at which the template and the actual widths are available for
        /// UpdateInputSize.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            UpdateInputSize();
        }

        private void txtLabel_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // Size changes before loading are skipped, so the template lookup runs only on a
            // loaded control.
            if(IsLoaded)
                UpdateInputSize();
        }
    }
}
