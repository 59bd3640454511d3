/*
 * Computes an accumulated lethality value over the clipped range of a temperature dataset and
 * returns it as rounded text. Tmin, Z, Tref and trefSeconds are the parameters of the calculation.
 * Each of their setters raises a property notification and a calculation-changed notification, but
 * only when the value actually changes. GetResult walks consecutive sample pairs and adds
 * Lethality of the lower temperature of each pair. Each term is multiplied by the length of the
 * interval, measured in units of trefSeconds.
 */
using System;

using System.Collections.Concurrent;


using VelleNix.Units;

using LORRIRIA.Properties;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public abstract class SterilizationStatistic : Statistic
    {
        private bool _displayData;
        private double _Tmin;
        private double _Z;
        private double _Tref;
        private int _trefSeconds;

        /// <summary>
        /// Assigning through the property rather than the field raises both notifications; with
        /// trefSeconds at 60, each interval is counted in minutes.
        /// </summary>
        public SterilizationStatistic() { trefSeconds = 60; }

        public virtual bool CanDisplayAdditionalData => true;

        public bool DisplayData
        {
            get => _displayData;
            set
            {
                if (_displayData.Equals(value))
                    return;
                _displayData = value;
                OnPropertyChanged(nameof(DisplayData));
            }
        }

        public double Tmin
        {
            get => _Tmin;
            set
            {
                if (value == _Tmin)
                    return;
                _Tmin = value;
                OnPropertyChanged(nameof(Tmin));
                OnCalculationChanged();
            }
        }

        public double Z
        {
            get => _Z;
            set
            {
                if (value == _Z)
                    return;
                _Z = value;
                OnPropertyChanged(nameof(Z));
                OnCalculationChanged();
            }
        }

        public double Tref
        {
            get => _Tref;
            set
            {
                if (value == _Tref)
                    return;
                _Tref = value;
                OnPropertyChanged(nameof(Tref));
                OnCalculationChanged();
            }
        }

        public int trefSeconds
        {
            get => _trefSeconds;
            set
            {
                if (value == _trefSeconds)
                    return;
                _trefSeconds = value;
                OnPropertyChanged(nameof(trefSeconds));
                OnCalculationChanged();
            }
        }

        /// <summary>
        /// Subclasses can override this to change the text appended when appendUnit is true.
        /// </summary>
        protected virtual string UnitLabel => Resources.MinuteAbbreviation;

        public override object GetResult(ClippedDatasetVM set,bool appendUnit)
        {
            // Views whose unit is not a temperature, and empty datasets, yield the text "N/A"
            // instead of a number.
            if (set.ViewState.Unit.Type != UnitType.Temperature) return "N/A";
            
            if (set.Values.Count == 0) return "N/A";

            var trefSpan = new TimeSpan(0, 0, trefSeconds);

            //Iterate through the time values and add the lethality multipled by normalized time difference
            double value = 0;
            // Starts one past StartIndex so each step pairs sample i with sample i-1; the sample
            // at EndIndex is not read.
            for (var i = set.StartIndex + 1; i < set.EndIndex; i++)
            {
                // Both samples are converted to TemperatureC.Instance, so Tmin, Tref and Z are
                // read on that scale, and the lower of the two is used for the whole interval.
                var currentTemp = Math.Min(
                    set.ViewState.Unit.Convert(set.ViewState.Values[i].Value, TemperatureC.Instance),
                    set.ViewState.Unit.Convert(set.ViewState.Values[i - 1].Value, TemperatureC.Instance));
                var timeSpan = set.ViewState.Time[i] - set.ViewState.Time[i - 1];

                // Example: Tref 121.1, Z 10 and a temperature of 111.1 give 10^-1 = 0.1; a
                // 2-minute interval with trefSeconds 60 adds 0.2.
                value += Lethality(currentTemp) * (timeSpan.TotalMinutes / trefSpan.TotalMinutes);
            }

            // Rounded to two decimals, then formatted with the current culture.
            var returnValue = Math.Round(value,2);
            var stringValue = returnValue.ToString();

            
            if (appendUnit)
            {
                stringValue += " " + UnitLabel;
            }
            
            return stringValue;
        }

        public double Lethality(double temperature)
        {
            // A temperature exactly at Tmin still counts; anything below Tmin contributes 0.
            if (temperature >= Tmin)
            {
                return Math.Pow(10, (temperature - Tref) / Z);
            }
            return 0;
        }
    }
}
