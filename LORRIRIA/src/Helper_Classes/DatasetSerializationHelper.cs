/*
 * Serialization surrogate for Dataset. On write it stores the raw device bytes, device, reading
 * rate, UTC times, the realtime flag and any met alarm thresholds keyed by reading index and
 * channel. On read it rebuilds the dataset through the device's translation methods, or through
 * Dataset.Create for data in the dataset's own format. It then returns a DatasetHelper pairing the
 * dataset with the stored alarm entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using VelleNix;
using VelleNix.Units;

using static VelleNix.Device;

using Mtc = LORRIRIA.Reports.Alarms;

namespace LORRIRIA.Helper_Classes
{
    internal sealed class DatasetSerializationHelper : ISerializationSurrogate
    {
        public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
        {
            Dataset dataset = obj as Dataset;

            var data = dataset.GetData().ToArray();

            // The compact form is used when raw bytes exist or when there are no readings. A
            // dataset with readings but no bytes writes itself instead.
            if (data != null && (data.Length != 0 || dataset.Readings.Count == 0))
            {
                info.AddValue(nameof(data), data);
                info.AddValue(nameof(dataset.Device), dataset.Device);
                // Only the Seconds value is stored, and the read side rebuilds ReadingRateInfo
                // from that number.
                info.AddValue(nameof(dataset.ReadingRate), dataset.ReadingRate.Seconds);
                // Times are stored as UTC and turned back to local time on read.
                info.AddValue(nameof(dataset.StartTime), dataset.StartTime.ToUniversalTime());
                info.AddValue(nameof(dataset.DownloadTime), dataset.DownloadTime.ToUniversalTime());
                info.AddValue(nameof(dataset.IsRealtime), dataset.IsRealtime);

                var list = new List<KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>>>();
                
                // Only readings with at least one channel that has met thresholds are scanned, and
                // null channels are skipped.
                foreach (var reading in dataset.Readings.Where(r => r.ChannelValues.Any(e => e?.MetAlarmThresholds.Any() == true)))
                {
                    for (var i = 0; i < reading.ChannelValues.Count; i++)
                    {
                        var channelData = reading.ChannelValues[i];
                        if (channelData != null)
                        {
                            foreach (ReadingAlarmThreshold metAlarmThreshold in channelData.MetAlarmThresholds)
                            {
                                // Reading numbers start at 1, so reading 3 on channel 2 becomes
                                // the key (2, 2).
                                var key = new Tuple<int, int>(reading.Number - 1, i);
                                var tuple = new Tuple<int, double, Unit>((int) metAlarmThreshold.Type, metAlarmThreshold.Value, metAlarmThreshold.Unit);
                                var pair = new KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>>(key, tuple);
                                list.Add(pair);
                            }
                        }
                    }
                }
                    
                // The entry is written only when something was found, so the reader keeps its
                // empty default otherwise.
                if (list.ListAny())
                {
                    info.AddValue("MetAlarmsStore", list.ToArray());
                }
            }
            else
            {
                dataset.GetObjectData(info, context);
            }
        }

        public object SetObjectData(object obj, SerializationInfo info,
            StreamingContext context, ISurrogateSelector selector)
        {
            Dataset dataset;
            // Null means no marker name was seen, true means raw data was found, and false means a
            // name from the dataset's own format was found.
            bool? continueSerializaion = null;
            byte[] data = null;
            Device device = null;
            DateTime startTime = default(DateTime);
            bool isRealtime = false;
            ReadingRateInfo readingRateInfo = null;
            DateTime downloadedAt = default(DateTime);
            var thrownAlarms = new KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>>[0] as IEnumerable<KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>>>;

            // Entries are enumerated instead of fetched by name, because optional entries such as
            // MetAlarmsStore may be absent and GetValue on a missing name throws.
            foreach (var value in info)
            {
                switch (value.Name)
                {
                    case nameof(data):
                        data = (byte[])info.GetValue(nameof(data), typeof(byte[]));
                        continueSerializaion = true;
                        break;
                    case "MetAlarmsStore":
                        thrownAlarms = (IEnumerable<KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>>>)info.GetValue("MetAlarmsStore", typeof(IEnumerable<KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>>>));
                        break;
                    // Any of these names selects Dataset.Create. If both kinds of marker appear,
                    // the one enumerated last wins.
                    case "OneSecond":
                    case "OneSecond60":
                    case "DefaultTitle":
                        continueSerializaion = false;
                        break;
                    case nameof(dataset.Device):
                        device = (Device)info.GetValue(nameof(dataset.Device), typeof(Device));
                        break;
                    case nameof(dataset.DownloadTime):
                        downloadedAt = info.GetDateTime(nameof(dataset.DownloadTime)).ToLocalTime();
                        break;
                    case nameof(dataset.IsRealtime):
                        isRealtime = info.GetBoolean(nameof(dataset.IsRealtime));
                        break;
                    case nameof(dataset.ReadingRate):
                        readingRateInfo = new ReadingRateInfo(info.GetDouble(nameof(dataset.ReadingRate)));
                        break;
                    case nameof(dataset.StartTime):
                        startTime = info.GetDateTime(nameof(dataset.StartTime)).ToLocalTime();
                        break;
                }
            }

            // Null, when neither kind of marker was seen, also goes to Dataset.Create.
            if (continueSerializaion == true)
            {
                if (isRealtime)
                {
                    dataset = device.TranslateRealtimeDataToReading(data, readingRateInfo, startTime, downloadedAt);
                }
                else
                {
                    // The non-realtime path translates only the bytes and sets the download time
                    // afterwards.
                    dataset = device.TranslateDataToReading(data);
                    dataset.UpdateDownloadDate(downloadedAt);
                }
            }
            else
            {
                dataset = Dataset.Create(info, context);
            }

            // The DatasetHelper is returned instead of the Dataset, and its alarm list is empty
            // when none were stored.
            return new DatasetHelper(dataset, thrownAlarms);
        }
    }
}
