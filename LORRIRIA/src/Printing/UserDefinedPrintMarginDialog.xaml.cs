/*
 * Dialog code-behind that collects four margins in the display unit. Confirming converts them back
 * through DisplayUnitConverter into a Thickness stored in MarginResult, and cancelling stores a
 * zero Thickness.
 */
using System.Windows;

namespace LORRIRIA.Printing
{
    public partial class PrintMarginInputDialog : Window
    {
        /// <summary>
        /// The dialog is its own DataContext, and UnitText is assigned before that happens, so its
        /// binding reads the value at that point even though the property raises no notification.
        /// </summary>
        public PrintMarginInputDialog()
        {
            InitializeComponent();
            UnitText = DisplayUnitConverter.GetUnit;
            TopBox.Value = 0;
            LeftBox.Value = 0;
            RightBox.Value = 0;
            BottomBox.Value = 0;
            this.DataContext = this;
        }

        private string _unitText;
        public string UnitText
        {
            get { return _unitText; }
            private set { _unitText = value; }
        }

        private Thickness _marginResult;
        public Thickness MarginResult
        {
            get { return _marginResult; }
            private set { _marginResult = value; }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // GetValueOrDefault turns an empty box into 0, so a blank field gives a zero margin on
            // that side.
            var top = DisplayUnitConverter.ConvertBack(TopBox.Value.GetValueOrDefault());
            var bottom = DisplayUnitConverter.ConvertBack(BottomBox.Value.GetValueOrDefault());
            var left = DisplayUnitConverter.ConvertBack(LeftBox.Value.GetValueOrDefault());
            var right = DisplayUnitConverter.ConvertBack(RightBox.Value.GetValueOrDefault());

            // Thickness takes left, top, right and bottom in that order, which differs from the
            // order the values are read above.
            MarginResult = new Thickness(left, top, right, bottom);
            // In a window opened with ShowDialog, setting DialogResult closes it, so MarginResult
            // has to be set before this line.
            DialogResult = true;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            // Setting DialogResult to false closes the window, but this method still finishes, so
            // a caller reading MarginResult after a cancel gets zero on every side.
            MarginResult = new System.Windows.Thickness(0);
        }
    }
}
