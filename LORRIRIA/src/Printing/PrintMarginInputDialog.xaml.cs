using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Printing
{
    /// <summary>
    /// Interaction logic for PrintMarginInputDialog.xaml
    /// </summary>
    public partial class PrintMarginInputDialog : Window
    {
        string _UnitText;

        /// <summary>
        /// All four boxes start at 0 in the display unit. DataContext is set last so the XAML binds
        /// UnitText after it already holds its final value.
        /// </summary>
        public PrintMarginInputDialog()
        {
            this.InitializeComponent();
            this.UnitText = DisplayUnitConverter.GetUnit;
            this.TopBox.Value = 0d;
            this.LeftBox.Value = 0d;
            this.RightBox.Value = 0d;
            this.BottomBox.Value = 0d;
            this.DataContext = this;
        }

        /// <summary>
        /// No change notification is raised. This works only because the value is set before
        /// DataContext is assigned.
        /// </summary>
        public string UnitText { get => this._UnitText; private set => this._UnitText = value; }

        /// <summary>
        /// The inputted margin values converted back from the display unit. 
        /// This property is only valid if this window has returned and the user has not clicked cancel. (invalid otherwise)
        /// </summary>
        public Thickness MarginResult { get; private set; }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // An empty box counts as 0. Each value is converted back from the display unit before
            // the Thickness is built.
            var top = DisplayUnitConverter.ConvertBack(this.TopBox.Value ?? 0d);
            var bottom = DisplayUnitConverter.ConvertBack(this.BottomBox.Value ?? 0d);
            var left = DisplayUnitConverter.ConvertBack(this.LeftBox.Value ?? 0d);
            var right = DisplayUnitConverter.ConvertBack(this.RightBox.Value ?? 0d);

            // Thickness takes its arguments in the order left, top, right, bottom.
            this.MarginResult = new Thickness(left, top, right, bottom);

            this.DialogResult = true;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.MarginResult = new Thickness();
        }
    }
}
