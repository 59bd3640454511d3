/*
 * Accumulates a lethality value from one temperature channel. Tmin, Z, Tref and the reference
 * interval in seconds are parameters that are written out on serialization and read back on load.
 * Each parameter setter raises change notification, recalculates and marks the channel modified,
 * so both constructors clear Modified once setup is done. DoCalculation walks consecutive reading
 * pairs and converts both readings to Celsius. It adds the lethality of the lower temperature,
 * weighted by the step length over the reference interval, to a running total that restarts
 * whenever the temperature rises past Tmin.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using VelleNix.Units;
using LORRIRIA.Statistics.Statistics;
using LORRIRIA.Properties;

namespace LORRIRIA.Reports.DSViewStates
{
    public abstract class SterilizationSingleMathChannel : SingleMathChannel
    {
        /// <summary>
        /// Entries missing from the stream leave their fields at zero, because the default values
        /// are not applied on this path.
        /// </summary>
        protected SterilizationSingleMathChannel(SerializationInfo info, StreamingContext ctx) : base(info, ctx)
        {
            SetTitle();
            InitializePrecisionResolution();

            foreach (var entry in info)
            {
                switch (entry.Name)
                {
                    case nameof(Tmin):
                        Tmin = info.GetDouble(entry.Name);
                        break;

                    // The key "Z" must match the one written in GetObjectData, because it differs
                    // from the property name.
                    case "Z":
                        ZValue = info.GetDouble(entry.Name);
                        break;

                    case nameof(Tref):
                        Tref = info.GetDouble(entry.Name);
                        break;

                    case nameof(trefSeconds):
                        trefSeconds = info.GetInt32(entry.Name);
                        break;
                }
            }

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

        public double Tmin
        {
            get => _Tmin;
            set
            {
                if (value == _Tmin)
                    return;
                _Tmin = value;
                OnPropertyChanged(nameof(Tmin));
                Recalculate();
                Modified = true;
            }
        }
        private double _Tmin;

        public double ZValue
        {
            get => _Z;
            set
            {
                if (value == _Z)
                    return;
                _Z = value;
                OnPropertyChanged(nameof(ZValue));
                Recalculate();
                Modified = true;
            }
        }
        private double _Z;

        public double Tref
        {
            get => _Tref;
            set
            {
                if (value == _Tref)
                    return;
                _Tref = value;
                OnPropertyChanged(nameof(Tref));
                Recalculate();
                Modified = true;
            }
        }
        private double _Tref;

        public int trefSeconds
        {
            get => _trefSeconds;
            set
            {
                if (value == _trefSeconds)
                    return;
                _trefSeconds = value;
                OnPropertyChanged(nameof(trefSeconds));
                Recalculate();
                Modified = true;
            }
        }
        private int _trefSeconds;

        public bool CanDisplayAdditionalData => false;

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(Tmin), Tmin);
            info.AddValue("Z", ZValue);
            info.AddValue(nameof(Tref), Tref);
            info.AddValue(nameof(trefSeconds), trefSeconds);
        }

        protected virtual void SetTitle()
            => Title = StatisticsRes.Sterilization;

        protected virtual void InitializeSterilizationValues()
        {
            Tmin = 100.0;
            Tref = 121.11111111111;
            ZValue = 10.0;
            trefSeconds = 60;
        }

        protected virtual void InitializePrecisionResolution()
        {
            Precision = 2;
            Resolution = .01;
        }

        /// <summary>
        /// Both unit arguments are ignored. The view and base units are forced to GetUnit, and the
        /// method returns true only when either of them had to change.
        /// </summary>
        protected override bool UpdateUnit(Unit baseUnit, Unit viewUnit)
        {
            Unit newUnit = GetUnit();
            bool modified = ViewBaseUnit != newUnit || Unit != newUnit;
            if (modified)
            {
                ViewBaseUnit = newUnit;
                Unit = newUnit;
            }
            return modified;
        }

        protected virtual Unit GetUnit() => Lethality.Instance;

        protected override void UpdatePrecisionResolution() { }

        protected override void DoCalculation(int startIndex)
        {
            var dataset = Dataset;
            // Each step needs a previous reading, so nothing runs unless a reading exists after
            // startIndex.
            if (dataset == null || dataset.Readings.Count <= startIndex + 1)
                return;

            var tspan = new TimeSpan(0, 0, trefSeconds);
            var resolution = Dataset.Device.Channels[ChannelIndex].Resolution;
            // Continues from the last computed total, so incremental calls extend the running sum
            // instead of restarting it.
            double currval = _values.Count > 0 ? _values.Last().Value : 0;
            for (int i = startIndex + 1; i < dataset.Readings.Count; i++) 
            {
                var dataPoint = dataset.Readings[i].ChannelValues[ChannelIndex];
                double tTemp = Math.Round(DatasetConversionHelper.ConvertSingleReading(
                    i - 1,
                    Dataset,
                    ChannelIndex,
                    TemperatureC.Instance,
                    resolution), 12);

                double tTemp1 = Math.Round(DatasetConversionHelper.ConvertSingleReading(
                    i,
                    Dataset,
                    ChannelIndex,
                    TemperatureC.Instance,
                    resolution), 12);

                // The lower of the two temperatures is used, so each interval counts only at the
                // rate of its cooler end.
                double minimumTemp = Math.Min(tTemp, tTemp1);

                TimeSpan tdelta = Dataset.Time[i] - Dataset.Time[i - 1];


                // An upward crossing of Tmin restarts the total. For example, with Tmin at 100, a
                // step from 99 to 101 sets the total to 0 before this interval is added.
                if (tTemp <= Tmin && tTemp1 > Tmin)
                    currval = 0;

                // Worked example: with both readings at Tref, lethality is 10^0 = 1, so a 30
                // second step over a 60 second reference interval adds 0.5.
                currval += GetLethality(minimumTemp) * (tdelta.TotalMinutes / tspan.TotalMinutes);
                // The point carries the later reading's time but is indexed by the earlier
                // reading.
                AddPoint(currval, dataPoint.Status, dataset.Time[i], i - 1);
            }
            OnViewPointsChanged(_values.Skip(startIndex).ToArray());
        }

        private double GetLethality(double temperature) =>
            temperature >= Tmin ? Math.Pow(10.0, (temperature - Tref) / ZValue) : 0.0;

        /// <summary>
        /// Two channels match only if the base comparison passes and all four parameters are
        /// exactly equal; any other type returns false.
        /// </summary>
        public override bool IsSimilarTo(ViewStateMathChannel other)
        {
            if (!base.IsSimilarTo(other))
                return false;
            var b = other as SterilizationSingleMathChannel;
            if (b != null)
                return Tmin == b.Tmin && Tref == b.Tref && trefSeconds == b.trefSeconds && ZValue == b.ZValue;
            return false;
        }
    }
}
