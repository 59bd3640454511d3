/*
 * Reports how fast a series changes, as a change in value per chosen time unit. In Absolute mode
 * the first-to-last difference is divided by the clip duration; otherwise the slope of a
 * least-squares line through the clip is used. The integer value of TimeDuration is treated as
 * seconds per unit. Changing either setting raises notifications and marks the calculation as
 * changed, which switches Name to the formatted per-duration text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelleNix.Units;
using MTCommon.Extensions;
using LORRIRIA.Properties;
using LORRIRIA.Reports.DSViewStates;


namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class ChangeOverTimeStatistic : Statistic
    {
        /// <summary>
        /// Set by any calculation change, including the one Clone forces. Nothing here clears it,
        /// so Name stays in the per-duration format from then on.
        /// </summary>
        private bool calcChanged;
        private LineFitMethod _LineFitMethod;
        private Duration _TimeDuration = Duration.Second;

        public ChangeOverTimeStatistic()
        {
        }

        public override string Name => calcChanged
            ? string.Format(StatisticsRes.ChangePerNameFormat, TimeDuration.GetDescription())
            : base.Name;

        public LineFitMethod LineFitMethod
        {
            get => _LineFitMethod;
            set
            {
                if (value == _LineFitMethod)
                    return;

                _LineFitMethod = value;
                OnPropertyChanged(gb.A(1023780246));
                OnCalculationChanged();
            }
        }

        public Duration TimeDuration
        {
            get => _TimeDuration;
            set
            {
                if (value == _TimeDuration)
                    return;

                _TimeDuration = value;
                OnPropertyChanged(gb.A(1023780346));
                OnCalculationChanged();
            }
        }

        protected override string NameResource => gb.A(1023797361);
        protected override string DescriptionResource => gb.A(1023780329);

        protected override void OnCalculationChanged()
        {
            calcChanged = true;
            OnPropertyChanged(gb.A(1023698947));
            base.OnCalculationChanged();
        }

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            // Both paths need two points: one point gives a zero duration and a zero regression
            // denominator.
            if (set.Values.Count < 2)
                return gb.A(1023688830);
            double m, c;

            if (LineFitMethod == LineFitMethod.Absolute)
            {
                // Reads the view state's full list at StartIndex and EndIndex - 1, so EndIndex is
                // exclusive.
                var valDif = set.ViewState.Values[set.EndIndex - 1].Value
                             - set.ViewState.Values[set.StartIndex].Value;
                var duration = DurationStatistic.GetDuration(set);
                var duriSec = duration.TotalSeconds;
                // Example: if TimeDuration casts to 3600, a rise of 20 over 7200 s gives 7200 /
                // 3600 = 2 units, so the change is 10 per unit.
                duriSec /= (int) TimeDuration;

                var chg = valDif / duriSec;
                return FormatHighPrecisionDouble(set.ViewState, chg, appendUnit);
            }

            // The slope m is per second because the x values are in seconds. Multiplying by the
            // cast TimeDuration gives a per-unit rate, matching the Absolute branch. The intercept
            // c is not used.
            LeastSquaresFitLinear(set.ViewState.Time, set.Values, set.StartIndex, out m, out c);
            return FormatHighPrecisionDouble(set.ViewState, m * (int) TimeDuration, appendUnit);
        }

        public override object Clone()
        {
            var clone = new ChangeOverTimeStatistic();
            clone.LineFitMethod = LineFitMethod;
            clone.TimeDuration = TimeDuration;

            clone.OnCalculationChanged();

            return clone;
        }

        /// <summary>
        /// Best fit linear regression
        /// https://web.archive.org/web/20120422111635/http://www.easycalculation.com/statistics/learn-regression.php
        /// deltaT * m + c
        /// </summary>
        /// <param name="x">time of parallel list y</param>
        /// <param name="y">values</param>
        /// <param name="m">slope</param>
        /// <param name="c">intercept</param>
        public static void LeastSquaresFitLinear(IList<DateTime> x, IList<DBox> y, int xOffset, out double m, out double c)
        {
            // Accumulates the sums of the normal equations over y, pairing y[i] with x[i +
            // xOffset]. Times are counted in seconds from x[0], which shifts the intercept but not
            // the slope.
            var sumX = 0.0;
            var sumY = 0.0;
            var sumXY = 0.0;
            var sumX2 = 0.0;
            for (var i = 0; i < y.Count; i++)
            {
                var zeroDate = x[0].ToUniversalTime();
                var time = (x[i+xOffset].ToUniversalTime() - zeroDate).TotalSeconds;
                var val = y[i].Value;
                sumX += time;
                sumY += val;
                sumXY += time * val;
                sumX2 += time * time;
            }

            // This is zero when all the times coincide, for example with a single point. Both
            // outputs are then set to 0 rather than dividing by zero.
            var denom = y.Count * sumX2 - Math.Pow(sumX, 2);
            if (denom == 0)
            {
                c = 0;
                m = 0;
                return;
            }

            // Example: for the points (0, 1) and (10, 3), n = 2, sumX = 10, sumY = 4, sumXY = 30
            // and sumX2 = 100, so denom = 100. That gives c = (400 - 300) / 100 = 1 and m = (60 -
            // 40) / 100 = 0.2.
            c = (sumX2 * sumY - sumX * sumXY) / denom;
            m = (y.Count * sumXY - sumX * sumY) / denom;
        }
    }
}
