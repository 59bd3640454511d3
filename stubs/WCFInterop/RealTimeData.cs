// Stand-in for the data and fault contracts of the maker's WCF interop assembly (WCFInterop: RealTimeData,
// RealTimeChannelData and the faults of IMT4RealTimeNotifierService; outside code no registry serves).
// Only the constructors LORRIRIA.WCF.MT4RealTimeNotifierService calls. The reading's status and unit go
// over the wire as text, so a client needs none of the program's types.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WCFInterop
{
    /// <summary>
    /// One reading of a device: its time and the value of every channel, in channel order.
    /// </summary>
    [DataContract]
    public class RealTimeData
    {
        public RealTimeData(DateTime timeStamp, string serialNumber, IList<RealTimeChannelData> channels)
        {
            TimeStamp = timeStamp;
            SerialNumber = serialNumber;
            Channels = new List<RealTimeChannelData>(channels);
        }

        [DataMember]
        public DateTime TimeStamp { get; private set; }

        [DataMember]
        public string SerialNumber { get; private set; }

        [DataMember]
        public List<RealTimeChannelData> Channels { get; private set; }
    }

    /// <summary>
    /// The value of one channel, already converted to the unit it is given in.
    /// </summary>
    [DataContract]
    public class RealTimeChannelData
    {
        public RealTimeChannelData(double value, Enum status, object unit)
        {
            Value = value;
            Status = status == null ? string.Empty : status.ToString();
            Unit = unit == null ? string.Empty : unit.ToString();
        }

        [DataMember]
        public double Value { get; private set; }

        [DataMember]
        public string Status { get; private set; }

        [DataMember]
        public string Unit { get; private set; }
    }

    /// <summary>
    /// The device is connected but has no real-time reading yet.
    /// </summary>
    [Serializable]
    public class RealTimeNotAvailableException : Exception
    {
        public RealTimeNotAvailableException()
        {
        }

        protected RealTimeNotAvailableException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// The wireless device is in range but offline.
    /// </summary>
    [Serializable]
    public class DeviceOfflineException : Exception
    {
        public DeviceOfflineException()
        {
        }

        protected DeviceOfflineException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// The wireless device can no longer be reached.
    /// </summary>
    [Serializable]
    public class CommunicationLostException : Exception
    {
        public CommunicationLostException()
        {
        }

        protected CommunicationLostException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// No connected device has the serial number asked for.
    /// </summary>
    [Serializable]
    public class DeviceNotFoundException : Exception
    {
        public DeviceNotFoundException(string message)
            : base(message)
        {
        }

        protected DeviceNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
