// Stand-in for PRIRONOR.Cloud.DB.API.ApiData.DownloadableDataSeries of the maker's cloud client
// library (not available here): one logger series the cloud holds, as the download summary lists it.
// Only the members the program reads.
using System;

namespace PRIRONOR.Cloud.DB.API.ApiData
{
    public class DownloadableDataSeries
    {
        public string SerialNum { get; set; }

        public int NumReadings { get; set; }

        public DateTime OldestTimestamp { get; set; }

        public DateTime NewestTimestamp { get; set; }

        /// <summary>
        /// The logger's model information, as Device.CreateVirtualDevice takes it.
        /// </summary>
        public byte[] ModelBytes { get; set; }

        /// <summary>
        /// The logger's configuration, as Device.CreateVirtualDevice takes it.
        /// </summary>
        public byte[] ConfigBytes { get; set; }
    }
}
