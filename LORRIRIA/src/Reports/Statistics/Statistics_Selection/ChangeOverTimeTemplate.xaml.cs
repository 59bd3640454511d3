using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Reports.Statistics.Statistics_Selection
{
    /// <summary>
    /// Interaction logic for ChangeOverTimeTemplate.xaml
    /// </summary>
    public partial class ChangeOverTimeTemplate : UserControl
    {
        #region CONSTRUCTORS
        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeOverTimeTemplate"/> class.
        /// </summary>
        public ChangeOverTimeTemplate()
        {
            // Loads the XAML layout; without this call the control has no content.
            InitializeComponent();
        }
        #endregion
    }
}
