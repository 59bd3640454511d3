/*
 * Code-behind for a user control that loads its XAML layout and, when its button is clicked, shows
 * a yes/no delete-annotation confirmation with Yes as the default. The expanded grid's mouse-down
 * handler takes no action.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace LORRIRIA.Reports.Grid
{
    public partial class GridAnnotation : UserControl
    {
        public GridAnnotation()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show(Properties.Resources.ConfirmDeleteAnnotation, Properties.Resources.DeleteAnnotation, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
        }

        private void ExpandedGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
    
}
