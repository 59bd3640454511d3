/*
 * Collects four page margins from number boxes, converts the entered values back through
 * DisplayUnitConverter and exposes them as MarginResult once the dialog closes.
 */
using System.Windows;

namespace LORRIRIA.Printing
{
    /// <summary>
    /// Interaction logic for PrintMarginInputDialog.xaml
    /// </summary>
	public partial class PrintMarginInputDialog : Window
	{
        private string _unitText;
        public string UnitText
        {
            get
            {
                return _unitText;
            }
            private set
            {
                _unitText = value;
            }
        }

        private Thickness _marginResult;
        public Thickness MarginResult
        {
            get
            {
                return _marginResult;
            }
            private set
            {
                _marginResult = value;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // An empty box counts as 0; Thickness takes its values in left, top, right, bottom
            // order, which differs from the order in which they are read here.
            double top = DisplayUnitConverter.ConvertBack(TopBox.Value.GetValueOrDefault());
            double bottom = DisplayUnitConverter.ConvertBack(BottomBox.Value.GetValueOrDefault());
            double left = DisplayUnitConverter.ConvertBack(LeftBox.Value.GetValueOrDefault());
            double right = DisplayUnitConverter.ConvertBack(RightBox.Value.GetValueOrDefault());
            MarginResult = new Thickness(left, top, right, bottom);
            // Setting DialogResult closes a dialog shown with ShowDialog and makes that call
            // return true.
            this.DialogResult = true;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            // A cancelled dialog leaves MarginResult at zero on every side.
            MarginResult = new Thickness(0);
        }
    }
}
