/*
 * Holds a reading index, an alarm level and a device threshold together and lets them round-trip
 * through .NET runtime serialization. GetObjectData writes the three values under keys that the
 * SerializationInfo constructor reads back, so both sides must use the same key names and value
 * types.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
internal sealed class AlarmThresholdPair : ISerializable
{
    int readingIndex;
    int alarmLevel;
    VelleNix.Device.ReadingAlarmThreshold threshold;

    public AlarmThresholdPair(SerializationInfo info, StreamingContext context)
    {
        // The reading index is stored under the key "Low" and the alarm level under "High";
        // renaming a key here or in GetObjectData breaks reading data serialized before the
        // change.
        this.SetReadingIndex(info.GetInt32("Low"));
        this.SetAlarmLevel(info.GetInt32("High"));
        this.SetThreshold((VelleNix.Device.ReadingAlarmThreshold)info.GetValue("Threshold", typeof(VelleNix.Device.ReadingAlarmThreshold)));
    }

    public AlarmThresholdPair(int readingIndex, int alarmLevel, VelleNix.Device.ReadingAlarmThreshold threshold)
    {
        this.SetReadingIndex(readingIndex);
        this.SetAlarmLevel(alarmLevel);
        this.SetThreshold(threshold);
    }

    #region Methods

    internal int GetReadingIndex()
    {
        return this.readingIndex;
    }

    /// <summary>
    /// Setters are private, so the values are fixed once a constructor has run.
    /// </summary>
    private void SetReadingIndex(int value)
    {
        this.readingIndex = value;
    }

    internal int GetAlarmLevel()
    {
        return this.alarmLevel;
    }

    private void SetAlarmLevel(int value)
    {
        this.alarmLevel = value;
    }

    internal VelleNix.Device.ReadingAlarmThreshold GetThreshold()
    {
        return this.threshold;
    }

    private void SetThreshold(VelleNix.Device.ReadingAlarmThreshold value)
    {
        this.threshold = value;
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("Low", GetReadingIndex());
        info.AddValue("High", GetAlarmLevel());
        info.AddValue("Threshold", GetThreshold());
    }

    #endregion
}
