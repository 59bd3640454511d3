/*
 * A user control for the change-over-time statistic whose constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using LORRIRIA.Reports.Statistics.StatTypes;
using LORRIRIA.Controls.UserControls.PreviewControl;

namespace LORRIRIA.Reports.Statistics.Statistics_Selection
{
    public partial class ChangeOverTimeTemplate : UserControl
    {
        #region Constructors

        public ChangeOverTimeTemplate()
        {
            InitializeComponent();
        }

        #endregion //Constructors
    }
}
