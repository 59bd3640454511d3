/*
 * Code-behind for a user control whose clear-alarm button turns off the low, high and overall
 * active flags in the alarm status of the Channel bound as its DataContext.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using VelleNix.Channels;
using System.Windows.Data;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for DevicePropertiesAlarmBoardW.xaml
    /// </summary>
    public partial class DevicePropertiesAlarmBoardW : UserControl
    {
        public DevicePropertiesAlarmBoardW()
        {
            InitializeComponent();
        }

        private void Control_SourceUpdated(object sender, DataTransferEventArgs e)
        {
        }

        private void btnClearAlarm_Click(object sender, RoutedEventArgs e)
        {
            // If the DataContext is null or not a Channel, the cast gives null and the click
            // changes nothing.
            var channel = this.DataContext as Channel;
            if (channel != null)
            {
                channel.AlarmSettings.Status.IsLowActive = false;
                channel.AlarmSettings.Status.IsHighActive = false;
                channel.AlarmSettings.Status.IsActive = false;
            }
        }
    }
}
