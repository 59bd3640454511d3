using VelleNix;
using VelleNix.Services;
using LORRIRIA.Alarming;
using LORRIRIA.Alarming.Configuration;
using LORRIRIA.Alarming.Realtime;
using LORRIRIA.CloudManagers;
using LORRIRIA.Properties;
using LORRIRIA.Realtime.Models;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Model;
using LORRIRIA.Services;
using LORRIRIA.Utilities;
using LORRIRIA.Utilities.Messaging;
using LORRIRIA.Views;
using LORRIRIA.Xps;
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
