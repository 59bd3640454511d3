/*
 * Code-behind that only loads the control's markup, where everything shown is defined.
 */
using System.Windows.Controls;

namespace LORRIRIA.Device_Properties_UI
{
    /// <summary>
    /// Interaction logic for DevicePropertiesDisplayBoardW.xaml
    /// </summary>
    public partial class DevicePropertiesDisplayBoardW : UserControl
    {
        public DevicePropertiesDisplayBoardW()
        {
            InitializeComponent();
        }
    }
}
