/*
 * Code-behind for an annotation user control; the button handler shows a Yes/No delete question
 * built from resource strings, with Yes as the default button.
 */
namespace LORRIRIA.Reports.Grid
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    /// <summary>
    /// Interaction logic for GridAnnotation.xaml
    /// </summary>
    public partial class GridAnnotation : UserControl
    {
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show(LORRIRIA.Properties.Resources.ConfirmDeleteAnnotation,
                            LORRIRIA.Properties.Resources.DeleteAnnotation, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
        }

        private void ExpandedGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }
    }
}
