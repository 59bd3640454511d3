/*
 * A serialization surrogate for Dataset. When raw device bytes are available, it writes those
 * bytes with the device, rate, times, realtime flag and the met alarm thresholds; otherwise it
 * falls back to the dataset's own serialization. On reading, it rebuilds the dataset by
 * translating the bytes through the device again, or through Dataset.Create for the other form. It
 * returns a DatasetAlarmsStore that pairs the dataset with the stored alarms, not the Dataset
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.ServiceModel;
using ObdaLio;
using VelleNix;
using LORRIRIA.Reports.Alarms;
using VelleNix.Units;
 
 
namespace LORRIRIA.Helper_Classes
{
    internal sealed class DatasetSerializationHelper : ISerializationSurrogate
    {
        public void GetObjectData(Object obj, SerializationInfo info, StreamingContext context)
        {
			Dataset dataset = obj as Dataset;
			byte[] data = dataset.GetData().ToArray();
			// The compact form is used when there are bytes, and also when the bytes are empty and
			// there are no readings at all.
			if (data != null && (data.Length != 0 || dataset.Readings.Count == 0))
			{
				info.AddValue("a", data);
				info.AddValue("b", dataset.Device);
				// Only the rate's Seconds value is kept; it is read back as a double into a new
				// ReadingRateInfo.
				info.AddValue("d", dataset.ReadingRate.Seconds);
				// Times are stored in UTC and turned back to local time on reading.
				info.AddValue("c", dataset.StartTime.ToUniversalTime());
				info.AddValue("e", dataset.DownloadTime.ToUniversalTime());
				info.AddValue("j", dataset.IsRealtime);

				List<KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>>> alarms = new List<KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>>>();
				// Only readings where at least one channel has met a threshold are scanned.
				foreach(Device.ReadingValue reading in dataset.Readings.Where(id => id.ChannelValues.Any(e => e != null && e.MetAlarmThresholds.Any())))
				{
					for(int channel = 0; channel < reading.ChannelValues.Count; channel++)
					{
						Device.ReadingData channelValue = reading.ChannelValues[channel];
						if(channelValue != null)
						{
							foreach(Device.ReadingAlarmThreshold threshold in channelValue.MetAlarmThresholds)
							{
								// Positions are zero-based: reading Number 3 on channel 1 becomes
								// (2, 1).
								Tuple<int, int> position = new Tuple<int, int>(reading.Number - 1, channel);
								Tuple<int, double, Unit> alarm = new Tuple<int, double, Unit>(((int)threshold.Type), threshold.Value, threshold.Unit);
								KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>> entry = new KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>>(position, alarm);
								alarms.Add(entry);
							}
						}
					}
				}
				// When "k" is not written, SetObjectData keeps its empty default array.
				if (alarms.ListAny())
				{
					info.AddValue("k", alarms.ToArray());
				}
			}
			else
			{
				dataset.GetObjectData(info, context);
			}
        }


        public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
			Dataset dataset;
			// Stays null when neither "a" nor any of "f" to "i" is present, and that case also
			// goes to Dataset.Create.
			bool? hasRawData = null;
			byte[] data = null;
			Device device = null;
			DateTime downloadTime = new DateTime();
			bool isRealtime = false;
			Device.ReadingRateInfo readingRate = null;
			DateTime startTime = new DateTime();
			IEnumerable<KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>>> alarms = new KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>>[] { };
			// If both forms' entries appear, the one met last decides hasRawData.
			foreach (SerializationEntry entry in info)
			{
				switch (entry.Name)
				{
					case "a":
						data = (byte[])info.GetValue("a", typeof(byte[]));
						hasRawData = true;
						break;
					case "b":
						device = (Device)info.GetValue("b", typeof(Device));
						break;
					case "c":
						startTime = info.GetDateTime("c").ToLocalTime();
						break;
					case "d":
						readingRate = new Device.ReadingRateInfo(info.GetDouble("d"));
						break;
					case "e":
						downloadTime = info.GetDateTime("e").ToLocalTime();
						break;
					case "j":
						isRealtime = info.GetBoolean("j");
						break;
					case "k":
						alarms = (IEnumerable<KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>>>)info.GetValue("k", typeof(IEnumerable<KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>>>));
						break;
					case "f":
					case "g":
					case "h":
					case "i":
						hasRawData = false;
						break;
				}
			}
			if (hasRawData == true)
			{
				if(isRealtime)
				dataset = device.TranslateRealtimeDataToReading(data, readingRate, startTime, downloadTime);
				else
				{
					// The non-realtime path takes rate and start time from the bytes; only the
					// download date read from info is applied afterwards.
					dataset = device.TranslateDataToReading(data, false, null);
					dataset.UpdateDownloadDate(downloadTime);
				}
			}
			else
			{
				dataset = Dataset.Create(info, context);
			}
			return new DatasetAlarmsStore(dataset, alarms);
        }
    }
}
