/*
 * Accumulates a sterilization lethality value over a single temperature channel. Each pair of
 * consecutive readings adds a lethal rate of 10^((T − Tref)/Z), weighted by the interval relative
 * to trefSeconds. The sum resets whenever the temperature rises through Tmin. Each parameter
 * setter triggers Recalculate. The constructors and deserialization both end by clearing Modified.
 * StatusIterator exposes one channel's reading statuses as a read-only list.
 */
using VelleNix;
using static VelleNix.Device;
using VelleNix.Units;
using LORRIRIA.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace LORRIRIA.Reports.DSViewStates
{
    public abstract class SterilizationSingleMathChannel : SingleMathChannel
    {
        private double _Tmin;
        private double _Z;
        private double _Tref;
        private int _trefSeconds;

        /// <summary>
        /// Entries are enumerated rather than read by key, so a missing key does not throw and
        /// simply leaves that field at 0. Each setter still recalculates as it is assigned.
        /// </summary>
        protected SterilizationSingleMathChannel(SerializationInfo info, StreamingContext ctx) : base(info, ctx)
        {
            SetTitle();
            InitializePrecisionResolution();
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                SerializationEntry entry = enumerator.Current;
                switch (entry.Name)
                {
                    case "Tmin": Tmin = info.GetDouble(entry.Name); break;
                    case "Z": Z = info.GetDouble(entry.Name); break;
                    case "Tref": Tref = info.GetDouble(entry.Name); break;
                    case "trefSeconds": trefSeconds = info.GetInt32(entry.Name); break;
                }
            }
            // Assignments made while loading go through the setters, which set Modified; it is
            // cleared here so a freshly loaded channel is not flagged as changed.
            Modified = false;
        }
        public SterilizationSingleMathChannel()
        {
            SetTitle();
            InitializeSterilizationValues();
            InitializePrecisionResolution();
            Modified = false;
        }
        
        public override string Description => StatisticsRes.SterilizationDescShort;
        /// <summary>
        /// Assigning an equal value returns early, so no notification, recalculation or Modified
        /// change happens.
        /// </summary>
        public double Tmin { get => _Tmin; set { if (value == _Tmin) return; _Tmin = value; OnPropertyChanged("Tmin"); Recalculate(); Modified = true; } }
        public double Z { get => _Z; set { if (value == _Z) return; _Z = value; OnPropertyChanged("Z"); Recalculate(); Modified = true; } }
        public double Tref { get => _Tref; set { if (value == _Tref) return; _Tref = value; OnPropertyChanged("Tref"); Recalculate(); Modified = true; } }
        public int trefSeconds { get => _trefSeconds; set { if (value == _trefSeconds) return; _trefSeconds = value; OnPropertyChanged("trefSeconds"); Recalculate(); Modified = true; } }
        public bool CanDisplayAdditionalData => false;

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Tmin", Tmin);
            info.AddValue("Z", Z);
            info.AddValue("Tref", Tref);
            info.AddValue("trefSeconds", trefSeconds);
        }

        protected virtual void SetTitle() => Title = StatisticsRes.Sterilization;
        /// <summary>
        /// These defaults apply only to newly created channels; deserialized ones take the stored
        /// values instead.
        /// </summary>
        protected virtual void InitializeSterilizationValues()
        {
            Tmin = 100;
            Tref = 121.11111111111;
            Z = 10;
            trefSeconds = 60;
        }
        protected virtual void InitializePrecisionResolution()
        {
            Precision = 2;
            Resolution = .01;
        }
        protected override bool UpdateUnit(Unit baseUnit, Unit viewUnit)
        {
            // Both arguments are ignored; the view base unit and the unit are each set to
            // GetUnit(), and true is returned only if either one differed.
            Unit u = GetUnit(), vu = u;
            bool wasModified = ViewBaseUnit != vu || Unit != u;
            if (wasModified)
            {
                ViewBaseUnit = vu;
                Unit = u;
            }
            return wasModified;
        }
        protected virtual Unit GetUnit() => Lethality.Instance;
        protected override void UpdatePrecisionResolution() { }
        protected override void DoCalculation(int startIndex)
        {
            Dataset dataset = Dataset;
            // The method needs at least startIndex + 2 readings, because each output value comes
            // from a reading and the one before it.
            if (dataset == null || dataset.Readings.Count <= startIndex + 1)
                return;

            ReadingData reading;
            TimeSpan trefSpan = new TimeSpan(0, 0, trefSeconds);
            int i;
            double lastLethality, resolution = Dataset.Device.Channels[ChannelIndex].Resolution, temperature, newTemp, lowTemp;
            TimeSpan timeChange;

            // An incremental run continues the running total from the last stored value.
            lastLethality = _values.Count > 0 ? _values.Last().Value : 0;
            for (i = startIndex + 1; i < dataset.Readings.Count; i++)
            {
                reading = dataset.Readings[i].ChannelValues[ChannelIndex];
                // Both temperatures are converted to Celsius at the channel's resolution and
                // rounded to 12 decimal places before the Tmin comparisons.
                temperature = Math.Round(DatasetConversionHelper.ConvertSingleReading(i - 1, Dataset, ChannelIndex, TemperatureC.Instance, resolution), 12);
                newTemp = Math.Round(DatasetConversionHelper.ConvertSingleReading(i, Dataset, ChannelIndex, TemperatureC.Instance, resolution), 12);
                // The lower temperature of the interval is used for the rate. For example, with
                // the defaults, 30 s between 121.11111111111 and 125 gives rate 10^0 = 1 times 0.5
                // minute / 1 minute, adding 0.5.
                lowTemp = Math.Min(temperature, newTemp);
                timeChange = Dataset.Time[i] - Dataset.Time[i - 1];
                // The reset triggers only on an upward crossing, when the previous reading is at
                // or below Tmin and the new one is above it.
                if (temperature <= Tmin && newTemp > Tmin) // reset lethality to 0 when crossing the minimum temperature
                    lastLethality = 0;
                lastLethality += GetLethality(lowTemp) * (timeChange.TotalMinutes / trefSpan.TotalMinutes);
                // The point takes the later reading's status and time, and is stored at i − 1.
                AddPoint(lastLethality, reading.Status, dataset.Time[i], i - 1);
            }
            // Only the values from startIndex onward are reported as changed.
            OnViewPointsChanged(_values.Skip(startIndex).ToArray());
        }
        /// <summary>
        /// Temperatures below Tmin add nothing. At Tref − Z (111.11111111111 with the defaults) the
        /// rate is 0.1.
        /// </summary>
        private double GetLethality(double temperature) => temperature >= Tmin ? Math.Pow(10, (temperature - Tref) / Z) : 0;
        public override bool IsSimilarTo(ViewStateMathChannel other)
        {
            if (!base.IsSimilarTo(other))
                return false;
            // Similarity also requires all four parameters to be exactly equal, and a
            // non-sterilization channel is never similar.
            if (other is SterilizationSingleMathChannel sterCh)
                return Tmin == sterCh.Tmin && Tref == sterCh.Tref && trefSeconds == sterCh.trefSeconds && Z == sterCh.Z;

            return false;

        }
    }
    /// <summary>
    /// Reads each status live from the parent dataset's readings on every access. Every mutating
    /// member throws NotSupportedException.
    /// </summary>
    public class StatusIterator : IList<ReadingStatus>
    {
        private Dataset _parent;
        private int _channel;
        public StatusIterator(Dataset parent, int channel)
        {
            _parent = parent; _channel = channel;
        }
        public int IndexOf(ReadingStatus item) => throw new NotSupportedException();
        public void Insert(int index, ReadingStatus item) => throw new NotSupportedException();
        public void RemoveAt(int index) => throw new NotSupportedException();
        public ReadingStatus this[int index] { get => _parent.Readings[index].ChannelValues[_channel].Status; set => throw new NotSupportedException(); } //readonly property
        public void Add(ReadingStatus item) => throw new NotSupportedException();
        public void Clear() => throw new NotSupportedException();
        public bool Contains(ReadingStatus item) => _parent.Readings.Select(val => val.ChannelValues[_channel].Status).Contains(item);
        /// <summary>
        /// Copying stops when the array runs out of room instead of throwing.
        /// </summary>
        public void CopyTo(ReadingStatus[] array, int arrayIndex)
        {
            for(int i = 0; i < Math.Min(Count, array.Length - arrayIndex); i++)
            {
                array[i + arrayIndex] = this[i];
            }
        }
        public int Count => _parent.Readings.Count;
        public bool IsReadOnly => true;
        public bool Remove(ReadingStatus item) => throw new NotSupportedException();
        public IEnumerator<ReadingStatus> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
