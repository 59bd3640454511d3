using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using VelleNix;
using VelleNix.Device;
using VelleNix.Units;
using LORRIRIA.Alarming;
using LORRIRIA.Alarming.Operators;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Model;
using Newtonsoft.Json;

namespace LORRIRIA
{
    /// <summary>
    /// Represents a reading value alarming condition that is met.
    /// </summary>
    [Serializable]
    public abstract class ReadingValueMetAlarmCondition : MetAlarmCondition, ISerializable
    {
        private const String ChannelIndexSerializationName = "ChannelIndex";
        private const String AlarmUnitSerializationName = "AlarmUnit";

        private readonly int _channelIndex;
        private readonly Unit _alarmUnit;

        /// <summary>
        /// Specialized constructor for use only by derived classes.
        /// </summary>
        /// <param name="info">The SerializationInfo to populate with data. </param>
        /// <param name="context">The destination (see StreamingContext) for this serialization.</param>
        /// <exception cref="ArgumentNullException">The info parameter is null.</exception>
        /// <exception cref="SerializationException">The class name is null or System.Exception.HResult is zero (0).</exception>
        public ReadingValueMetAlarmCondition(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Reads by iterating the entries rather than by key, so a stream without either name
            // loads without throwing and leaves the channel index at 0 and the unit null.
            foreach (SerializationEntry entry in info)
            {
                switch (entry.Name)
                {
                    case ChannelIndexSerializationName:
                        // The entry is read by name inside its own case, so entry order in the
                        // stream does not matter here.
                        _channelIndex = info.GetInt32(ChannelIndexSerializationName);
                        break;
                    case AlarmUnitSerializationName:
                        _alarmUnit = (Unit)info.GetValue(AlarmUnitSerializationName, typeof(Unit));
                        break;
                }
            }
        }

        /// <summary>
        /// Constructs a reading value alarming condition with the given dataset, 
        /// starting reading index, channel index, and alarm unit.
        /// </summary>
        /// <param name="dataset">The dataset representing where the alarming condition was tested.</param>
        /// <param name="lastReadingIndex">The last reading index in the dataset that was tested for this alarming condition.</param>
        /// <param name="channelIndex">The zero based channel index for which the unit and value will be compared.</param>
        /// <param name="alarmUnit">The unit with which to convert the dataset readings and compare to the alarming condition value.</param>
        public ReadingValueMetAlarmCondition( Dataset dataset, int lastReadingIndex, int channelIndex, Unit alarmUnit ) : base( dataset, lastReadingIndex )
        {
            // Both values are fixed for the object's lifetime; the readonly fields are assigned
            // only here or in the deserialization constructor.
            _channelIndex = channelIndex;
            _alarmUnit = alarmUnit;
        }

        /// <summary>
        /// Gets the zero based channel index for which the unit and value will be compared.
        /// </summary>
        public int ChannelIndex
        {
            get { return _channelIndex; }
        }

        /// <summary>
        /// Gets the unit with which to convert the dataset readings and compare to the alarming condition value.
        /// </summary>
        public Unit AlarmUnit
        {
            get { return _alarmUnit; }
        }

        /// <summary>
        /// Converts the value of the reading at the given index into the alarm's unit of measure.
        /// </summary>
        /// <param name="readingIndex">The index of the reading to convert.</param>
        /// <returns>The converted reading value.</returns>
        protected double ConvertReadingToAlarmUnit(int readingIndex)
        {
            // Conversion always uses this condition's own channel and unit, so callers only choose
            // which reading to convert.
            return DatasetConversionHelper.ConvertSingleReading(readingIndex, Dataset, ChannelIndex, AlarmUnit);
        }

        /// <summary>
        /// Retrieves the readings associated with a reading value for this alarming condition.
        /// </summary>
        /// <param name="reading">The reading value from which to retrieve the readings.</param>
        /// <returns>The enumerable readings associated with the reading value.</returns>
        protected override IEnumerable<ReadingData> GetReadings(ReadingValue reading)
        {
            // Only the compared channel is reported, so the result always holds exactly one
            // element. A ChannelIndex outside ChannelValues fails here rather than being skipped.
            return new[] { reading.ChannelValues[ChannelIndex] };
        }

        /// <summary>
        /// Populates the given System.Runtime.Serialization.SerializationInfo with the data
        /// needed to serialize the target object.
        /// </summary>
        /// <param name="info">The SerializationInfo to populate with data.</param>
        /// <param name="context">The destination (see System.Runtime.Serialization.StreamingContext) for this serialization.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first, and the names used here must not clash with the base
            // class's names. The deserialization constructor matches entries by these same names.
            base.GetObjectData(info, context);

            // These names must stay in step with the constants read by the deserialization
            // constructor, or saved conditions lose their channel and unit.
            info.AddValue(ChannelIndexSerializationName, ChannelIndex);
            info.AddValue(AlarmUnitSerializationName, AlarmUnit);
        }
    }
}
