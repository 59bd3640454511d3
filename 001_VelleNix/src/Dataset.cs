using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleNix
{
    /// <summary>
    /// The readings downloaded from (or read in real time from) one device, with the device and
    /// the reading rate they were taken at.
    /// </summary>
    public class Dataset : IHaveDatabaseKey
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
            for (int i = 0; i < readings.Count; i++)
            {
                readings[i].Number = i + 1;
            }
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
        /// Time of the last reading; <see cref="DateTime.MinValue"/> when there is none.
        /// </summary>
        public DateTime EndTime => _readings.Count > 0 ? _readings[_readings.Count - 1].TimeStamp : DateTime.MinValue;

        /// <summary>
        /// The readings' times, in reading order.
        /// </summary>
        public IList<DateTime> Time => new ReadingTimes(_readings);

        /// <summary>
        /// Key of the dataset in the program's database.
        /// </summary>
        public long DatabaseKey { get; set; }

        /// <summary>
        /// Raised after readings were added to the end.
        /// </summary>
        public event EventHandler<DataPointsAddedEventArgs> DataPointsAdded;

        /// <summary>
        /// Bytes the readings were translated from, when they were downloaded.
        /// </summary>
        internal byte[] RawData { get; private set; }

        public void AddReading(Device.ReadingValue reading)
        {
            AddReadings(new[] { reading });
        }

        /// <summary>
        /// Adds <paramref name="readings"/> to the end, in order, and raises <see cref="DataPointsAdded"/> once.
        /// </summary>
        public void AddReadings(IList<Device.ReadingValue> readings)
        {
            foreach (Device.ReadingValue reading in readings)
            {
                _readings.Add(reading);
                reading.Number = _readings.Count;
            }
            DataPointsAdded?.Invoke(this, new DataPointsAddedEventArgs(readings));
        }

        /// <summary>
        /// Sets the time the readings were downloaded (e.g. the time stored with a saved dataset).
        /// </summary>
        public void UpdateDownloadDate(DateTime downloadTime)
        {
            DownloadTime = downloadTime;
        }

        /// <summary>
        /// The bytes the readings were translated from; none for readings not downloaded as bytes.
        /// </summary>
        public IEnumerable<byte> GetData()
        {
            return RawData ?? new byte[0];
        }

        /// <summary>
        /// Read-only view of the readings' times: reads each reading's time when asked, so it
        /// follows readings added later.
        /// </summary>
        private sealed class ReadingTimes : IList<DateTime>
        {
            private readonly ReadingList _readings;

            internal ReadingTimes(ReadingList readings)
            {
                _readings = readings;
            }

            public DateTime this[int index]
            {
                get { return _readings[index].TimeStamp; }
                set { throw new NotSupportedException(); }
            }

            public int Count => _readings.Count;

            public bool IsReadOnly => true;

            public int IndexOf(DateTime item)
            {
                for (int i = 0; i < _readings.Count; i++)
                {
                    if (_readings[i].TimeStamp == item)
                        return i;
                }
                return -1;
            }

            public bool Contains(DateTime item) => IndexOf(item) >= 0;

            public void CopyTo(DateTime[] array, int arrayIndex)
            {
                for (int i = 0; i < _readings.Count; i++)
                    array[arrayIndex + i] = _readings[i].TimeStamp;
            }

            public IEnumerator<DateTime> GetEnumerator() => _readings.Select(r => r.TimeStamp).GetEnumerator();

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

            public void Add(DateTime item) => throw new NotSupportedException();

            public void Clear() => throw new NotSupportedException();

            public void Insert(int index, DateTime item) => throw new NotSupportedException();

            public bool Remove(DateTime item) => throw new NotSupportedException();

            public void RemoveAt(int index) => throw new NotSupportedException();
        }
    }
}
