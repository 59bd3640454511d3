/*
 * User control that pairs an edit box with a label and exposes Label and a Value that binds
 * two-way by default. It keeps the edit box's right padding clear of the label, both on load and
 * as the label resizes.
 */
using ActiproSoftware.Windows.Controls.Editors;
using System;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for LabeledInt32Editbox.xaml
    /// </summary>
    public partial class LabeledInt32EditBox : UserControl
    {
        public readonly static DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(LabeledInt32EditBox), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Value is typed double? and has no default or change callback, so it starts as null.
        /// </summary>
        public readonly static DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(Nullable<double>), typeof(LabeledInt32EditBox), new FrameworkPropertyMetadata((PropertyChangedCallback)null) { BindsTwoWayByDefault = true });

        public LabeledInt32EditBox()
        {
            InitializeComponent();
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

        private void UpdateInputSize()
        {
            // Update the Padding for the EditBox so a user doesn't type over the circle closing quote
            txtEditBox.Padding = new Thickness(txtEditBox.Padding.Left, txtEditBox.Padding.Top, txtLabel.ActualWidth - txtLabel.Padding.Right + 5, txtEditBox.Padding.Bottom);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            UpdateInputSize();
        }

        private void txtLabel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (IsLoaded)
            {
                UpdateInputSize();
            }
        }
    }
}
