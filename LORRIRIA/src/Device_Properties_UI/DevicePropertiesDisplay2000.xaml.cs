/*
 * Code-behind that only initializes the control; its content and bindings are all defined in the
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Device_Properties_UI
{
    /// <summary>
    /// Interaction logic for DevicePropertiesDisplay2000.xaml
    /// </summary>
    public partial class DevicePropertiesDisplay2000 : UserControl
    {
        public DevicePropertiesDisplay2000()
        {
            InitializeComponent();
        }
    }
}
