/*
 * Collection filter that keeps only items whose wrapped item's unit type is Temperature. Null
 * items and items of another type are rejected.
 */
using VelleNix.Units;
using System.Windows.Controls;
using System.Windows.Data;

namespace LORRIRIA.Reports.DSViewStates
{
    public partial class MathChannelPropertiesPanel : UserControl
    {
        private void TemperatureChannels_Filter(object sender, FilterEventArgs e)
        {
            var channel = e.Item as SelectedEnableItemVM;
            e.Accepted = channel?.Item.Unit.Type == UnitType.Temperature;
        }
    }
}
