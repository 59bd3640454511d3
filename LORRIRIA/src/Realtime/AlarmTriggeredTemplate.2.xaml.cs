using VelleNix;
using LORRIRIA.Alarming;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Realtime
{
    /// <summary>
    /// Interaction logic for AlarmTriggeredTemplate.xaml
    /// </summary>
    public partial class AlarmTriggeredTemplate : System.Windows.Controls.UserControl
    {
    }
}
