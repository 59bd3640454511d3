/*
 * Code-behind for a user control that only loads its markup, which holds all its content and
 * bindings.
 */
using System.Windows.Controls;

namespace LORRIRIA.Device_Properties_UI
{
    /// <summary>
    /// Interaction logic for DevicePropertiesEngineeringUnitsMultiChannel.xaml
    /// </summary>
    public partial class DevicePropertiesEngineeringUnitsMultiChannel : UserControl
    {
        public DevicePropertiesEngineeringUnitsMultiChannel()
        {
            InitializeComponent();
        }
    }
}
