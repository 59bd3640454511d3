/*
 * Serializes a dataset either compactly, as its raw device bytes plus device, rate, time and
 * realtime fields, or through the dataset's own serialization. Met alarm thresholds travel beside
 * the raw bytes as a list keyed by reading and channel. On load, the entry names present decide
 * how the dataset is rebuilt: the stored device re-translates the raw bytes, or the dataset
 * rebuilds itself from the info. The result is a DatasetHelper pairing the dataset with the alarm
 * list, not the object passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using VelleNix;
using VelleNix.Units;
using ReadingAlarmThreshold = VelleNix.Device.ReadingAlarmThreshold;
using ReadingData = VelleNix.Device.ReadingData;
using ReadingRateInfo = VelleNix.Device.ReadingRateInfo;
using ReadingValue = VelleNix.Device.ReadingValue;

internal sealed class DatasetSurrogate : ISerializationSurrogate
{
	public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
	{
		VelleNix.Dataset dataset = obj as VelleNix.Dataset;
		byte[] rawData = dataset.GetData().ToArray();
		// The compact form is used when the raw bytes are non-empty, or when there are no readings
		// at all, so an empty array still suffices for an empty dataset; readings without raw
		// bytes fall through to the dataset's own serialization at the end.
		if (rawData != null && (rawData.Length != 0 || dataset.Readings.Count == 0))
		{
			info.AddValue(StringResolver.GetString(1311466728), rawData);
			info.AddValue(StringResolver.GetString(1311472146), dataset.Device);
			info.AddValue(StringResolver.GetString(1311463778), dataset.ReadingRate.Seconds);
			// Times are written in UTC and turned back to local time on load.
			info.AddValue(StringResolver.GetString(1311466319), dataset.StartTime.ToUniversalTime());
			info.AddValue(StringResolver.GetString(1311463862), dataset.DownloadTime.ToUniversalTime());
			info.AddValue(StringResolver.GetString(1311463851), dataset.IsRealtime);
			List<KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>>> metAlarms = new List<KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>>>();
			ReadingList readings = dataset.Readings;
			foreach (ReadingValue reading in readings.Where((ReadingValue ex) => ex.ChannelValues.Any((ReadingData e) => e != null && e.MetAlarmThresholds.Any())))
			{
				for (int i = 0; i < reading.ChannelValues.Count; i++)
				{
					ReadingData readingData = reading.ChannelValues[i];
					if (readingData == null)
					{
						continue;
					}
					foreach (ReadingAlarmThreshold metAlarmThreshold in readingData.MetAlarmThresholds)
					{
						// The key is the zero-based reading index and the channel index: reading
						// Number 3 with two met thresholds on channel 1 adds two entries, both
						// keyed (2, 1).
						Tuple<int, int> key = new Tuple<int, int>(reading.Number - 1, i);
						Tuple<int, double, Unit> valueToSerialize = new Tuple<int, double, Unit>((int)metAlarmThreshold.Type, metAlarmThreshold.Value, metAlarmThreshold.Unit);
						KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>> entry = new KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>>(key, valueToSerialize);
						metAlarms.Add(entry);
					}
				}
			}
			// The alarm entry is written only when some threshold was met; on load, a missing
			// entry leaves the empty array set at the start.
			if (CollectionHelpers.ListAny(metAlarms))
			{
				info.AddValue(StringResolver.GetString(1311447108), metAlarms.ToArray());
			}
			return;
		}
		dataset.GetObjectData(info, context);
	}

	public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
	{
		// Stays null when neither the raw bytes nor any of the four names below appear; that case,
		// like false, goes to Dataset.Create.
		bool? hasRawData = null;
		byte[] rawData = null;
		VelleNix.Device device = null;
		DateTime downloadTime = default(DateTime);
		bool isRealtime = false;
		ReadingRateInfo newReadingRate = null;
		DateTime startTime = default(DateTime);
		IEnumerable<KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>>> metAlarms = new KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>>[0];
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			string name = enumerator.Current.Name;
			if (name == StringResolver.GetString(1311466728))
			{
				rawData = (byte[])info.GetValue(StringResolver.GetString(1311466728), typeof(byte[]));
				hasRawData = true;
			}
			else if (name == StringResolver.GetString(1311447108))
			{
				metAlarms = (IEnumerable<KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>>>)info.GetValue(StringResolver.GetString(1311447108), typeof(IEnumerable<KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>>>));
			}
			else if (name == StringResolver.GetString(1311446354) || name == StringResolver.GetString(1311463330) || name == StringResolver.GetString(1311446337) || name == StringResolver.GetString(1311446350))
			{
				// Any of these four names marks the stream as not using raw bytes.
				hasRawData = false;
			}
			else if (name == StringResolver.GetString(1311472146))
			{
				device = (VelleNix.Device)info.GetValue(StringResolver.GetString(1311472146), typeof(VelleNix.Device));
			}
			else if (name == StringResolver.GetString(1311463862))
			{
				downloadTime = info.GetDateTime(StringResolver.GetString(1311463862)).ToLocalTime();
			}
			else if (name == StringResolver.GetString(1311463851))
			{
				isRealtime = info.GetBoolean(StringResolver.GetString(1311463851));
			}
			else if (name == StringResolver.GetString(1311463778))
			{
				newReadingRate = new ReadingRateInfo(info.GetDouble(StringResolver.GetString(1311463778)));
			}
			else if (name == StringResolver.GetString(1311466319))
			{
				startTime = info.GetDateTime(StringResolver.GetString(1311466319)).ToLocalTime();
			}
		}
		VelleNix.Dataset dataset;
		if (hasRawData == true)
		{
			// Realtime data is translated with the stored rate and both times; the other path
			// ignores the stored rate and start time and restores only the download date
			// afterwards.
			if (isRealtime)
			{
				dataset = device.TranslateRealtimeDataToReading(rawData, newReadingRate, startTime, downloadTime);
			}
			else
			{
				dataset = device.TranslateDataToReading(rawData, false, null);
				dataset.UpdateDownloadDate(downloadTime);
			}
		}
		else
		{
			dataset = VelleNix.Dataset.Create(info, context);
		}
		return new DatasetHelper(dataset, metAlarms);
	}
}
