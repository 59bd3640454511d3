/*
 * Defines an abstract met-condition tied to one channel and an alarm unit, which stores these two
 * values next to the base class data through ISerializable. It also defines a small immutable
 * pairing of a device with a save folder.
 */
using System;
using System.Runtime.Serialization;
using LORRIRIA.Reports;

namespace LORRIRIA
{
    [Serializable]
    public abstract class ReadingValueMetAlarmCondition : MetAlarmCondition, ISerializable
    {
        private const string ChannelIndexSerializationName = "ChannelIndex";
        private const string AlarmUnitSerializationName = "AlarmUnit";

        private readonly int _channelIndex;
        private readonly VelleNix.Units.Unit _alarmUnit;

        /// <summary>
        /// Only entries with known names are read, so a missing entry leaves the channel index at 0
        /// and the unit null instead of throwing.
        /// </summary>
        public ReadingValueMetAlarmCondition(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            foreach (var serializationEntry in info)
            {
                switch (serializationEntry.Name)
                {
                    case ChannelIndexSerializationName:
                        _channelIndex = info.GetInt32(ChannelIndexSerializationName);
                        break;
                    case AlarmUnitSerializationName:
                        _alarmUnit = (VelleNix.Units.Unit) info.GetValue(AlarmUnitSerializationName, typeof(VelleNix.Units.Unit));
                        break;
                }
            }
        }

        public ReadingValueMetAlarmCondition(VelleNix.Dataset dataset, int lastReadingIndex, int channelIndex, VelleNix.Units.Unit alarmUnit)
            : base(dataset, lastReadingIndex)
        {
            _channelIndex = channelIndex;
            _alarmUnit = alarmUnit;
        }

        public int ChannelIndex => _channelIndex;
        public VelleNix.Units.Unit AlarmUnit => _alarmUnit;

        /// <summary>
        /// Converts the reading at readingIndex on this channel of Dataset into AlarmUnit through
        /// DatasetConversionHelper.
        /// </summary>
        protected double ConvertReadingToAlarmUnit(int readingIndex)
        {
            return DatasetConversionHelper.ConvertSingleReading(readingIndex, Dataset, ChannelIndex, AlarmUnit, 0.0);
        }

        /// <summary>
        /// Only this condition's channel is returned, so ChannelIndex must be a valid index into
        /// ChannelValues.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<VelleNix.Device.ReadingData> GetReadings(VelleNix.Device.ReadingValue reading)
        {
            return new[] { reading.ChannelValues[ChannelIndex] };
        }

        /// <summary>
        /// The base data is written first, and the names match those the deserializing constructor
        /// looks for.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue(ChannelIndexSerializationName, ChannelIndex);
            info.AddValue(AlarmUnitSerializationName, AlarmUnit);
        }
    }

    /// <summary>
    /// Holds a device together with the folder given for it. Both values are set once in the
    /// constructor and never change.
    /// </summary>
    public class RealTimeDeviceSaveFolderPair
    {
        private readonly VelleNix.Device _device;
        private readonly string _saveFolder;

        public RealTimeDeviceSaveFolderPair(VelleNix.Device device, string folder)
        {
            _device = device;
            _saveFolder = folder;
        }

        public VelleNix.Device Device => _device;
        public string SaveFolder => _saveFolder;
    }
}
