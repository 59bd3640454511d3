/*
 * Closes the properties window when its button is clicked.
 */
using System.Windows;

namespace LORRIRIA.Reports.DSViewStates
{
    public partial class MathChannelProperties
    {
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
