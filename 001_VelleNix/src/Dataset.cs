using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleNix
{
    /// <summary>
    /// The readings downloaded from (or read in real time from) one device, with the device and
    /// the reading rate they were taken at.
    /// </summary>
    public class Dataset
    {
        private readonly ReadingList _readings;

        public Dataset(Device device, Device.ReadingRateInfo readingRate, bool isRealtime)
            : this(device, readingRate, new List<Device.ReadingValue>(), isRealtime)
        {
        }

        public Dataset(Device device, Device.ReadingRateInfo readingRate, List<Device.ReadingValue> readings)
            : this(device, readingRate, readings, false)
        {
        }

        public Dataset(Device device, Device.ReadingRateInfo readingRate, List<Device.ReadingValue> readings, bool isRealtime)
        {
            Device = device;
            ReadingRate = readingRate;
            IsRealtime = isRealtime;
            DownloadTime = DateTime.Now;
            _readings = new ReadingList(readings);
        }

        /// <summary>
        /// A dataset to be filled from the bytes <paramref name="rawData"/> downloaded from <paramref name="device"/>.
        /// </summary>
        internal Dataset(Device device, Device.ReadingRateInfo readingRate, byte[] rawData)
            : this(device, readingRate, new List<Device.ReadingValue>(), false)
        {
            RawData = rawData;
        }

        /// <summary>
        /// Device (as configured when the readings were taken).
        /// </summary>
        public Device Device { get; private set; }

        public Device.ReadingRateInfo ReadingRate { get; private set; }

        public ReadingList Readings => _readings;

        public int Count => _readings.Count;

        public bool IsRealtime { get; private set; }

        public DateTime DownloadTime { get; private set; }

        /// <summary>
        /// Time of the first reading; <see cref="DateTime.MinValue"/> when there is none.
        /// </summary>
        public DateTime StartTime => _readings.Count > 0 ? _readings[0].TimeStamp : DateTime.MinValue;

        /// <summary>
        /// Bytes the readings were translated from, when they were downloaded.
        /// </summary>
        internal byte[] RawData { get; private set; }

        public void AddReading(Device.ReadingValue reading)
        {
            _readings.Add(reading);
        }
    }
}
