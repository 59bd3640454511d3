/*
 * Builds a running sterilization lethality from one temperature channel. Each pair of adjacent
 * readings adds 10^((T − Tref)/Z), scaled by the interval over the reference time, where T is the
 * lower of the two temperatures. The total restarts whenever the temperature rises past Tmin.
 * Tmin, Z, Tref and trefSeconds are serialized by name, and changing any of them triggers a full
 * recalculation.
 */
using VelleNix;
using VelleNix.Device;
using VelleNix.Units;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRIRIA.Reports.DSViewStates
{
    public abstract class SterilizationSingleMathChannel : SingleMathChannel
    {
        /// <summary>
        /// Temperatures here are in Celsius, matching the conversion in DoCalculation.
        /// </summary>
        private double _Tmin, _Z, _Tref;
        private int _trefSeconds;

        protected SterilizationSingleMathChannel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctx)
            : base(info, ctx)
        {
            this.SetTitle();
            this.InitializePrecisionResolution();

            // Values are matched by name, so missing entries keep their defaults and unknown names
            // are skipped.
            var serializer = info.GetEnumerator();

            while (serializer.MoveNext())
            {
                switch (serializer.Current.Name)
                {
                    case "Tmin":
                        this.Tmin = info.GetDouble(serializer.Current.Name);
                        break;
                    case "Z":
                        this.Z = info.GetDouble(serializer.Current.Name);
                        break;
                    case "Tref":
                        this.Tref = info.GetDouble(serializer.Current.Name);
                        break;
                    case "trefSeconds":
                        this.trefSeconds = info.GetInt32(serializer.Current.Name);
                        break;
                }
            }

            // Every setter marks the channel modified, so the flag is reset after loading.
            this.Modified = false;
        }

        public override string Description
        {
            get { return LORRIRIA.Properties.StatisticsRes.SterilizationDescShort; }
        }

        public double Tmin
        {
            get { return _Tmin; }
            set
            {
                // Equal values are ignored, which avoids needless recalculation and keeps Modified
                // unchanged.
                if (value != _Tmin)
                {
                    this._Tmin = value;
                    OnPropertyChanged("Tmin");
                    this.Recalculate();

                    this.Modified = true;
                }
            }
        }

        public double Z
        {
            get { return _Z; }
            set
            {
                if (value != _Z)
                {
                    this._Z = value;
                    OnPropertyChanged("Z");
                    this.Recalculate();

                    this.Modified = true;
                }
            }
        }

        public double Tref
        {
            get { return _Tref; }
            set
            {
                if (value != _Tref)
                {
                    this._Tref = value;
                    OnPropertyChanged("Tref");
                    this.Recalculate();

                    this.Modified = true;
                }
            }
        }
        
        public int trefSeconds
        {
            get { return _trefSeconds; }
            set
            {
                if (value != _trefSeconds)
                {
                    this._trefSeconds = value;
                    OnPropertyChanged("trefSeconds");
                    this.Recalculate();

                    this.Modified = true;
                }
            }
        }

        public bool CanDisplayAdditionalData { get { return false; } }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("Tmin", this.Tmin);
            info.AddValue("Z", this.Z);
            info.AddValue("Tref", this.Tref);
            info.AddValue("trefSeconds", this.trefSeconds);
        }

        protected virtual void SetTitle()
        {
            this.Title = "Sterilization";
        }

        protected virtual void InitializeSterilizationValues()
        {
            this.Tmin = 100; //C
            // 121.11 °C is the reference temperature, at which one reference interval adds exactly
            // 1.
            this.Tref = 121.11111111111; //C
            this.Z = 10; //C
            this.trefSeconds = 60; //seconds
        }

        /// <summary>
        /// Precision stays at 2 digits because UpdatePrecisionResolution is overridden to do
        /// nothing.
        /// </summary>
        protected virtual void InitializePrecisionResolution()
        {
            this.Precision = 2;
            this.Resolution = .01;
        }

        protected override bool UpdateUnit(Unit baseUnit, Unit viewUnit)
        {
            // The view unit passed in is ignored; both units are forced to the subclass's unit.
            Unit baseBaseUnit = this.GetUnit();
            Unit viewBaseUnit = baseBaseUnit;

            // True only when either unit actually changed.
            bool updated = this.ViewBaseUnit != baseBaseUnit || this.Unit != viewBaseUnit;
            if (updated)
            {
                this.ViewBaseUnit = viewBaseUnit;
                this.Unit = viewBaseUnit;
            }

            return updated;
        }

        protected virtual Unit GetUnit()
        {
            return Lethality.Instance;
        }

        protected override void UpdatePrecisionResolution() { }

        protected override void DoCalculation(int startIndex)
        {
            Dataset ds = this.Dataset;

            if (ds == null)
            {
                return;
            }
            // At least one reading pair past startIndex is needed, because each step uses reading
            // i−1 and reading i.
            if (ds.Readings.Count <= (startIndex + 1))
            {
                return;
            }

            TimeSpan timeIndex;
            TimeSpan tref = new TimeSpan(0, 0, this.trefSeconds);
            double t;
            var res = this.Dataset.Device.Channels[this.ChannelIndex].Resolution;
            // Extending starts from the last stored total; a rebuild from empty starts at 0.
            var val = (this._values.Count > 0) ? this._values.Last().Value : 0;
            for (int i = startIndex + 1; i < ds.Readings.Count; i++)
            {
                var reading = ds.Readings[i].ChannelValues[this.ChannelIndex];
                // Rounding to 12 digits removes conversion noise before the comparisons with Tmin.
                double tmin = Math.Round(DatasetConversionHelper.ConvertSingleReading(i - 1, this.Dataset, this.ChannelIndex, TemperatureC.Instance, res), 12);
                double tmax = Math.Round(DatasetConversionHelper.ConvertSingleReading(i, this.Dataset, this.ChannelIndex, TemperatureC.Instance, res), 12);
                // The lower of the two temperatures is used, so a rising interval counts at its
                // start temperature.
                t = Math.Min(tmin, tmax);
                timeIndex = ds.Time[i] - ds.Time[i - 1];

                // Crossing upward through Tmin (previous ≤ Tmin < current) restarts the total, so
                // each pass above Tmin is counted on its own.
                if (tmin <= this.Tmin && tmax > this.Tmin)
                {
                    val = 0;
                }

                // Example: with Z 10, Tref 121.11, T 131.11 and trefSeconds 60, a 30-second step
                // adds 10 × 0.5 = 5.
                val += GetLethality(t) * (timeIndex.TotalMinutes / tref.TotalMinutes);

                // The point is stamped with reading i's time and status and indexed at i−1, one
                // per pair.
                AddPoint(val, reading.Status, ds.Time[i], i - 1);
            }

            // Only values from startIndex on are reported as changed.
            this.OnViewPointsChanged(this._values.Skip(startIndex).ToArray() as IList<DBox>);
        }

        private double GetLethality(double temperature)
        {
            // Below Tmin an interval adds nothing.
            if (temperature >= this.Tmin)
            {
                return Math.Pow(10, (temperature - this.Tref) / this.Z);
            }
            else
            {
                return 0;
            }
        }
    }
}
