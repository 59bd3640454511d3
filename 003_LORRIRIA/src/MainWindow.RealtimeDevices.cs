using System;
using System.Collections.Generic;
using ActiproSoftware.Windows.Controls.Ribbon;
using VelleNix;

namespace LORRIRIA
{
    public partial class MainWindow : RibbonWindow
    {
        /// <summary>
        /// Readies the real-time monitoring of the devices before they start: each gets a
        /// real-time dataset, read at readingRate (its own rate when none is given) and monitored
        /// until endTime, shown in a new graph window.
        /// </summary>
        internal void ProcessRealTimeDevices(IEnumerable<Device> devices, Device.ReadingRateInfo readingRate, DateTime endTime)
        {
            foreach (Device device in devices)
            {
                Dataset dataset = CreateRealtimeDataset(device.Clone(), readingRate ?? device.ReadingRate, endTime);
                GenerateReportWindow(new Reports.Graph.MTGraph(dataset));
            }
        }
    }
}
