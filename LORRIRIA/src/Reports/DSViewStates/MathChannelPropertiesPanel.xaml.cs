/*
 * Code-behind for the math channel properties panel, whose only logic narrows a collection view to
 * temperature channels.
 */
using System.Windows.Controls;
using System.Windows.Data;

namespace LORRIRIA.Reports.DSViewStates
{
    /// <summary>
    /// Interaction logic for MathChannelPropertiesPanel.xaml
    /// </summary>
    public partial class MathChannelPropertiesPanel : UserControl
    {
        public MathChannelPropertiesPanel()
        {
            InitializeComponent();
        }

        private void TemperatureChannels_Filter(object sender, FilterEventArgs e)
        {
            SelectedEnableItemVM selected = e.Item as SelectedEnableItemVM;

            // Non-SelectedEnableItemVM items are rejected by the null check. The others are kept
            // only when their wrapped item's unit type is Temperature.
            e.Accepted = selected != null && selected.Item.Unit.Type == VelleNix.Units.UnitType.Temperature;
        }
    }
}
