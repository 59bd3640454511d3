using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ObdaLio
{
    /// <summary>
    /// A button showing a colour; clicking it opens the colour picker and takes the picked colour.
    /// </summary>
    public class ColorButton : Button
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color), typeof(ColorButton),
            new FrameworkPropertyMetadata(Colors.White, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        public ColorButton()
        {
            MinWidth = 40;
            MinHeight = 20;
            Background = new SolidColorBrush(SelectedColor);
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        protected override void OnClick()
        {
            base.OnClick();
            var picker = new ColorPickerDialog(SelectedColor) { Owner = Window.GetWindow(this) };
            if (picker.ShowDialog() == true)
                SelectedColor = picker.SelectedColor;
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ColorButton)d).Background = new SolidColorBrush((Color)e.NewValue);
        }
    }
}
