/*
 * WPF page code-behind whose constructor only builds the page's XAML-defined content.
 */
using System.Windows.Controls;

namespace LORRIRIA
{
    /// <summary>
    /// Interaktionslogik für MTStartPage.xaml
    /// </summary>
    public partial class MTStartPage : Page
    {
        public MTStartPage()
        {
            // Loads the markup; named elements from the XAML are null until this runs.
            InitializeComponent();
        }
    }
}
