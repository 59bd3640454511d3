/*
 * Pairs a text label with an Actipro numeric editor (txtEditBox) as a user control for
 * whole-number entry. Its dependency properties are exposed for binding through the XAML. Value is
 * typed double? with a null default. Format, Minimum, Maximum and SmallChange take their defaults
 * from DoubleEditBox metadata. UpdateInputSize sets the editor's right padding from the label's
 * width so that typed text stays clear of the label, and it adds spinner width when the spinner is
 * always visible. It runs when the control loads and on every size change of the label.
 */
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Editors;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for LabeledInt32EditBox.xaml
    /// </summary>
    public partial class LabeledInt32EditBox : UserControl
    {
        /// <summary>
        /// Defaults to HideWhenNotActive. Only Visible makes UpdateInputSize reserve spinner width.
        /// </summary>
        public static readonly DependencyProperty SpinnerVisibilityProperty =
            DependencyProperty.Register("SpinnerVisibility", typeof(SpinnerVisibility), typeof(LabeledInt32EditBox),
                                        new PropertyMetadata(SpinnerVisibility.HideWhenNotActive));

        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(LabeledInt32EditBox),
                                        new PropertyMetadata(string.Empty));

        /// <summary>
        /// Binds two-way by default. A null default means the editor starts empty.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
                DependencyProperty.Register("Value", typeof(double?), typeof(LabeledInt32EditBox),
                            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault) { BindsTwoWayByDefault = true });

        public static readonly DependencyProperty FormatProperty =
            DependencyProperty.Register("Format", typeof(string), typeof(LabeledInt32EditBox),
                        new PropertyMetadata(DoubleEditBox.FormatProperty.DefaultMetadata.DefaultValue));

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(LabeledInt32EditBox),
                        new PropertyMetadata(DoubleEditBox.MinimumProperty.DefaultMetadata.DefaultValue));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(LabeledInt32EditBox),
                        new PropertyMetadata(DoubleEditBox.MaximumProperty.DefaultMetadata.DefaultValue));

        public static readonly DependencyProperty SmallChangeProperty =
            DependencyProperty.Register("SmallChange", typeof(double), typeof(LabeledInt32EditBox),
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

        public LabeledInt32EditBox()
        {
            InitializeComponent();
        }

        void UpdateInputSize()
        {
            // Finds the spinner button in the applied template and widens the label's right
            // padding by its width, but only when the spinner is permanently visible.
            if (SpinnerVisibility == SpinnerVisibility.Visible)
            {
                Thickness thickness = txtLabel.Padding;
                thickness.Right = ((FrameworkElement)txtEditBox.Template.FindName("SpinnerDownButton", txtEditBox)).ActualWidth;
                txtLabel.Padding = thickness;
            }

            // The right padding equals the label width minus the spinner padding plus 5. For
            // example, an 80-wide label with an 18-wide spinner gives 80 - 18 + 5 = 67.
            txtEditBox.Padding = new Thickness(txtEditBox.Padding.Left, txtEditBox.Padding.Top, txtLabel.ActualWidth - txtLabel.Padding.Right + 5, txtEditBox.Padding.Bottom);
            
        }
        /// <summary>
        /// Called once the template is applied, so the spinner lookup and the actual widths are
        /// valid.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            UpdateInputSize();
        }

        private void txtLabel_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // Recomputes the padding whenever the label's width changes, for example when its text
            // changes.
            UpdateInputSize();
        }
    }
}
