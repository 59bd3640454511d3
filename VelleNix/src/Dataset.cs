using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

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
        internal Dataset(Device device, Device.ReadingRateInfo readingRate, byte[] rawData, bool isRealtime = false)
            : this(device, readingRate, new List<Device.ReadingValue>(), isRealtime)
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
        /// A device that annotates its readings (a sensor unplugged or back, a reset) does so as each is added.
        /// </summary>
        public void AddReadings(IList<Device.ReadingValue> readings)
        {
            foreach (Device.ReadingValue reading in readings)
            {
                _readings.Add(reading);
                reading.Number = _readings.Count;
                (Device as Helpers.IAnnotation)?.CreateAnnotation(_readings);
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
        /// Writes the whole dataset: the device, the reading rate, the readings (time, annotation,
        /// and per channel the value, status, annotation and the alarm limits it crossed) and the
        /// download time. <see cref="Create"/> reads it back.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            int count = _readings.Count;
            DateTime[] times = new DateTime[count];
            string[] readingAnnotations = new string[count];
            double[][] values = new double[count][];
            int[][] statuses = new int[count][];
            string[][] annotations = new string[count][];
            Device.ReadingAlarmThreshold[][][] thresholds = new Device.ReadingAlarmThreshold[count][][];
            for (int i = 0; i < count; i++)
            {
                Device.ReadingValue reading = _readings[i];
                IList<Device.ReadingData> channelValues = reading.ChannelValues ?? new List<Device.ReadingData>();
                times[i] = reading.TimeStamp.ToUniversalTime();
                readingAnnotations[i] = reading.Annotation;
                values[i] = new double[channelValues.Count];
                statuses[i] = new int[channelValues.Count];
                annotations[i] = new string[channelValues.Count];
                thresholds[i] = new Device.ReadingAlarmThreshold[channelValues.Count][];
                for (int c = 0; c < channelValues.Count; c++)
                {
                    Device.ReadingData data = channelValues[c];
                    // A channel without a value is kept as NaN with the None status.
                    values[i][c] = data != null ? data.Value : double.NaN;
                    statuses[i][c] = (int)(data != null ? data.Status : Device.ReadingStatus.None);
                    annotations[i][c] = data?.Annotation;
                    thresholds[i][c] = data != null ? data.MetAlarmThresholds.ToArray() : new Device.ReadingAlarmThreshold[0];
                }
            }

            info.AddValue(nameof(Device), Device);
            info.AddValue(nameof(ReadingRate), ReadingRate.Seconds);
            info.AddValue(nameof(IsRealtime), IsRealtime);
            info.AddValue(nameof(DownloadTime), DownloadTime.ToUniversalTime());
            info.AddValue(nameof(Time), times);
            info.AddValue(nameof(Device.ReadingValue.Annotation), readingAnnotations);
            info.AddValue(nameof(Device.ReadingData.Value), values);
            info.AddValue(nameof(Device.ReadingData.Status), statuses);
            info.AddValue(nameof(Device.ReadingValue.ChannelValues), annotations);
            info.AddValue(nameof(Device.ReadingData.MetAlarmThresholds), thresholds);
        }

        /// <summary>
        /// The dataset written by <see cref="GetObjectData"/>, with its times back in local time.
        /// </summary>
        public static Dataset Create(SerializationInfo info, StreamingContext context)
        {
            Device device = (Device)info.GetValue(nameof(Device), typeof(Device));
            Device.ReadingRateInfo readingRate = new Device.ReadingRateInfo(info.GetDouble(nameof(ReadingRate)));
            bool isRealtime = info.GetBoolean(nameof(IsRealtime));
            DateTime downloadTime = info.GetDateTime(nameof(DownloadTime)).ToLocalTime();
            DateTime[] times = (DateTime[])info.GetValue(nameof(Time), typeof(DateTime[]));
            string[] readingAnnotations = (string[])info.GetValue(nameof(Device.ReadingValue.Annotation), typeof(string[]));
            double[][] values = (double[][])info.GetValue(nameof(Device.ReadingData.Value), typeof(double[][]));
            int[][] statuses = (int[][])info.GetValue(nameof(Device.ReadingData.Status), typeof(int[][]));
            string[][] annotations = (string[][])info.GetValue(nameof(Device.ReadingValue.ChannelValues), typeof(string[][]));
            Device.ReadingAlarmThreshold[][][] thresholds = (Device.ReadingAlarmThreshold[][][])info.GetValue(nameof(Device.ReadingData.MetAlarmThresholds), typeof(Device.ReadingAlarmThreshold[][][]));

            List<Device.ReadingValue> readings = new List<Device.ReadingValue>(times.Length);
            for (int i = 0; i < times.Length; i++)
            {
                List<Device.ReadingData> channelValues = new List<Device.ReadingData>(values[i].Length);
                for (int c = 0; c < values[i].Length; c++)
                {
                    Device.ReadingData data = new Device.ReadingData(values[i][c], (Device.ReadingStatus)statuses[i][c], annotations[i][c]);
                    data.MetAlarmThresholds.AddRange(thresholds[i][c]);
                    channelValues.Add(data);
                }
                readings.Add(new Device.ReadingValue(channelValues, times[i].ToLocalTime()) { Annotation = readingAnnotations[i] });
            }

            Dataset dataset = new Dataset(device, readingRate, readings, isRealtime);
            dataset.UpdateDownloadDate(downloadTime);
            return dataset;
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
