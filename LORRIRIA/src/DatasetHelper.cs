using System;
using System.Collections.Generic;
using VelleNix.Units;
using ReadingAlarmThreshold = VelleNix.Device.ReadingAlarmThreshold;
using ReadingAlarmThresholdType = VelleNix.Device.ReadingAlarmThresholdType;

/// <summary>
/// What DatasetSurrogate gives back for a stored dataset: the dataset and the alarm thresholds its
/// readings had met, keyed by zero-based reading index and channel index.
/// </summary>
internal sealed class DatasetHelper
{
	private readonly VelleNix.Dataset _dataset;
	private IEnumerable<KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>>> _metAlarmThresholds;

	public DatasetHelper(VelleNix.Dataset dataset, IEnumerable<KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>>> metAlarmThresholds)
	{
		_dataset = dataset;
		_metAlarmThresholds = metAlarmThresholds;
	}

	/// <summary>
	/// The dataset with the stored alarm hits put back on its readings (once).
	/// </summary>
	public VelleNix.Dataset GetPopulatedDataset()
	{
		if (_metAlarmThresholds != null)
		{
			foreach (KeyValuePair<Tuple<int, int>, Tuple<int, double, Unit>> hit in _metAlarmThresholds)
			{
				_dataset.Readings[hit.Key.Item1].ChannelValues[hit.Key.Item2].MetAlarmThresholds.Add(new ReadingAlarmThreshold((ReadingAlarmThresholdType)hit.Value.Item1, hit.Value.Item2, hit.Value.Item3));
			}
			_metAlarmThresholds = null;
		}
		return _dataset;
	}
}
