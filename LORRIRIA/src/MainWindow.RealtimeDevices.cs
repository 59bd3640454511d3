using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ActiproSoftware.Windows.Controls.Ribbon;
using VelleNix;

namespace LORRIRIA
{
    public partial class MainWindow : RibbonWindow
    {
        /// <summary>
        /// Readies the real-time monitoring of the devices before they start: each gets a
        /// real-time dataset, read at readingRate (its own rate when none is given) and monitored
        /// until endTime, shown in a new graph window. A device given an end time is stopped then
        /// and its real-time dataset removed.
        /// </summary>
        internal void ProcessRealTimeDevices(IEnumerable<Device> devices, Device.ReadingRateInfo readingRate, DateTime endTime)
        {
            foreach (Device device in devices)
            {
                Dataset dataset = CreateRealtimeDataset(device.Clone(), readingRate ?? device.ReadingRate, endTime);
                GenerateReportWindow(new Reports.Graph.MTGraph(dataset));
                RealtimeDataset realtimeDataset = RealtimeAlarming.RealtimeDatasets.FirstOrDefault(a => a.Dataset == dataset);
                if (realtimeDataset != null && realtimeDataset.ScheduledEndTime.ToUniversalTime() > DateTime.UtcNow)
                    realtimeDataset.StopTimer = new Timer(state => { device.StopRealtime(); Device_StopRealTimeReadingCompleted(device, EventArgs.Empty); }, null, realtimeDataset.ScheduledEndTime.ToUniversalTime() - DateTime.UtcNow, Timeout.InfiniteTimeSpan);
            }
        }
    }
}
