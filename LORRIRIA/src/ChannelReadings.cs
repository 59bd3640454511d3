using System;
using System.Collections.Generic;

/// <summary>
/// struct to contain Reading data value with a timestamp
/// </summary>
internal struct ChannelReadings
{
    /// <summary>
    /// Time stamp
    /// </summary>
    private DateTime _timeStamp;
    /// <summary>
    /// Gets or sets the TimeStamp.
    /// </summary>
    public DateTime TimeStamp
    {
        get { return _timeStamp; }
        set { _timeStamp = value; }
    }
    /// <summary>
    /// Channel Values
    /// </summary>
    private List<Reading> _channelValues;
    /// <summary>
    /// Gets or sets the ChannelValues.
    /// </summary>
    public List<Reading> ChannelValues
    {
        get { return _channelValues; }
        set { _channelValues = value; }
    }

    /// <summary>
    /// A default instance has null ChannelValues, and the foreach then throws
    /// NullReferenceException.
    /// </summary>
    public static implicit operator VelleNix.Device.ReadingValue(ChannelReadings value)
    {
        var collection = new List<VelleNix.Device.ReadingData>();
        foreach (var channelValue in value.ChannelValues)
        {
            // Each reading is converted one by one and keeps its order, so the index still matches
            // its channel.
            collection.Add((VelleNix.Device.ReadingData)channelValue);
        }
        return new VelleNix.Device.ReadingValue(collection, value.TimeStamp);
    }
}
