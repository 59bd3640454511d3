/*
 * Alarm-condition base that ties a met condition to one channel of a dataset and to the unit in
 * which the alarm is judged. The ordinary constructor hands the dataset and last reading index to
 * the base and keeps the channel and unit. The serialization constructor and GetObjectData
 * round-trip those two values under fixed names, after the base class's own data. Subclasses use
 * GetReadings to limit the readings examined to the chosen channel, and ConvertReadingToAlarmUnit
 * to get a reading expressed in the alarm unit.
 */
using System;
using System.Collections.Generic;

namespace LORRIRIA
{
    /// <summary>
    /// A base that takes an instance of the Reading Value class.
    /// </summary>
    [Serializable]
    public abstract class ReadingValueMetAlarmCondition : MetAlarmCondition, System.Runtime.Serialization.ISerializable
    {
        private const string ChannelIndexSerializationName = "ChannelIndex";
        private const string AlarmUnitSerializationName = "AlarmUnit";

        private readonly int _channelIndex;
        private readonly VelleNix.Units.Unit _alarmUnit;

        public ReadingValueMetAlarmCondition(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            // Entries are scanned instead of read by name, so an absent entry leaves its field at
            // the default (channel 0, unit null) rather than making GetInt32 or GetValue throw.
            foreach (var item in info) 
            {
                switch(item.Name)
                {
                    case ChannelIndexSerializationName:
                        _channelIndex = info.GetInt32(ChannelIndexSerializationName);
                        break;

                    case AlarmUnitSerializationName:
                        _alarmUnit = (VelleNix.Units.Unit)info.GetValue(AlarmUnitSerializationName, typeof(VelleNix.Units.Unit));
                        break;
                }
            }
        }

        public ReadingValueMetAlarmCondition(VelleNix.Dataset dataset, int lastReadingIndex, int channelIndex, VelleNix.Units.Unit alarmUnit)
        : base (dataset,lastReadingIndex)
        {
            _channelIndex = channelIndex;
            _alarmUnit = alarmUnit;
        }

        public int ChannelIndex { get { return _channelIndex; } }

        public VelleNix.Units.Unit AlarmUnit { get { return _alarmUnit; } }

        protected double ConvertReadingToAlarmUnit(int readingIndex)
        {
            // Conversion is delegated to the shared helper, using this condition's dataset,
            // channel and alarm unit for the given reading index.
            return LORRIRIA.Reports.DatasetConversionHelper.ConvertSingleReading(readingIndex, Dataset, ChannelIndex, AlarmUnit);
        }

        protected override IEnumerable<VelleNix.Device.ReadingData> GetReadings(VelleNix.Device.ReadingValue reading)
        {
            // Only the configured channel's value is returned, as a one-element sequence, so
            // base-class checks see this channel alone.
            return new VelleNix.Device.ReadingData[] { reading.ChannelValues[ChannelIndex] };
        }


        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Base data is written first, and the names used must match the constants read back in
            // the serialization constructor.
            base.GetObjectData(info, context);

            info.AddValue(ChannelIndexSerializationName, this.ChannelIndex);
            info.AddValue(AlarmUnitSerializationName, this.AlarmUnit);
        }
    }
}
