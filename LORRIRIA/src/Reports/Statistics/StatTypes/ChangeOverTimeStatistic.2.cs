/*
 * Reports how fast a dataset changes: either the straight rise between its first and last clipped
 * points, or the slope of a least-squares line. The result is scaled to one TimeDuration. Changing
 * LineFitMethod or TimeDuration goes through OnCalculationChanged, which switches Name to a format
 * built from the duration and raises change notification for Name.
 */
using VelleNix.Units;
using LORRIRIA.Reports.DSViewStates;
using System;
using System.Collections.Generic;
using System.Linq;
using MTCommon.Extensions;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public class ChangeOverTimeStatistic : Statistic
    {
        public override string Name
        {
            get
            {
                // Until any calculation setting has changed, the plain resource name is shown.
                // After that the name includes the duration, for example the change per minute.
                if (calcChanged)
                    return string.Format(Properties.StatisticsRes.ChangePerNameFormat, TimeDuration.GetDescription());
                else
                    return base.Name;
            }
        }

        protected override string NameResource
        {
            get
            {
                return "ChangeOverTimeStatistic_Name";
            }
        }

        protected override string DescriptionResource
        {
            get
            {
                return "ChangeOverTimeStatistic_Desc";
            }
        }

        /// <summary>
        /// Set once and never cleared, so after the first change Name always uses the
        /// duration-based format.
        /// </summary>
        private bool calcChanged = false;

        private LineFitMethod _LineFitMethod;
        public LineFitMethod LineFitMethod
        {
            get { return _LineFitMethod; }
            set
            {
                if (value == _LineFitMethod)
                    return;
                _LineFitMethod = value;
                OnPropertyChanged("LineFitMethod");
                OnCalculationChanged();
            }
        }

        private Duration _TimeDuration = Duration.Second;
        public Duration TimeDuration
        {
            get { return _TimeDuration; }
            set
            {
                if (value == _TimeDuration)
                    return;
                _TimeDuration = value;
                OnPropertyChanged("TimeDuration");
                OnCalculationChanged();
            }
        }

        protected override void OnCalculationChanged()
        {
            calcChanged = true;
            // Name depends on calcChanged, so bindings are told to re-read it before the base
            // class runs its own handling.
            OnPropertyChanged("Name");
            base.OnCalculationChanged();
        }

        public override object GetResult(ClippedDatasetVM set, bool appendUnit)
        {
            // A rate needs at least two points; with fewer, the "- -" placeholder is returned.
            if (set.Values.Count < 2)
                return "- -";
            if (LineFitMethod == StatTypes.LineFitMethod.Absolute)
            {
                // Reads the view state's full value list at absolute indices, so StartIndex and
                // EndIndex - 1 are the first and last points inside the clip.
                double dy = set.ViewState.Values[set.EndIndex - 1].Value - set.ViewState.Values[set.StartIndex].Value;
                double dx = DurationStatistic.GetDuration(set).TotalSeconds;
                // Turns seconds into a count of TimeDuration units. If its integer value is n, the
                // result is the change per n seconds. For example, dy = 6 over 120 s with n = 60
                // gives 6 / 2 = 3.
                dx = dx / (int)TimeDuration;
                return FormatHighPrecisionDouble(set.ViewState, dy / dx, appendUnit);
            }
            else
            {
                double m, b;
                // set.Values begins at StartIndex in the view state, so StartIndex aligns each
                // value with its timestamp. The slope m is per second, and multiplying by n gives
                // the change per n seconds.
                LeastSquaresFitLinear(set.ViewState.Time, set.Values, set.StartIndex, out m, out b);
                return FormatHighPrecisionDouble(set.ViewState, m * (int)TimeDuration, appendUnit);
            }
        }

        public override object Clone()
        {
            ChangeOverTimeStatistic newItem = new ChangeOverTimeStatistic();

            newItem.LineFitMethod = this.LineFitMethod;
            newItem.TimeDuration = TimeDuration;
            // The setters above skip values equal to the defaults, so the rename is forced here to
            // give the copy the duration-based name.
            newItem.OnCalculationChanged();

            return newItem;
        }

        /// <summary>
        /// Closed-form least squares over N = y.Count points, with d = N·Σx² − (Σx)². Then m =
        /// (N·Σxy − Σx·Σy)/d and c = (Σx²·Σy − Σx·Σxy)/d. For (0,1), (1,3), (2,5), d = 15 − 9 = 6,
        /// which gives m = 2 and c = 1.
        /// </summary>
        public static void LeastSquaresFitLinear(IList<DateTime> x, IList<DBox> y, int xOffset, out double m, out double c)
        {
            double sumX = 0;
            double sumY = 0;
            double sumXY = 0;
            double sumXSquare = 0;
            double d;
            for(int i = 0; i < y.Count; i++)
            {
                // x is measured in seconds from x[0], in UTC. This keeps the sums small and avoids
                // jumps from local time offsets. Index i + xOffset must exist in x for every y.
                DateTime offset = x[0].ToUniversalTime();
                double xValue = (x[i + xOffset].ToUniversalTime() - offset).TotalSeconds;
                double yValue = y[i].Value;
                sumX += xValue;
                sumY += yValue;
                sumXY += xValue * yValue;
                sumXSquare += xValue * xValue;
            }
            d = y.Count * sumXSquare - Math.Pow(sumX, 2);
            // d is zero when there is one point or all times are equal. Both outputs are then set
            // to zero instead of being divided by zero.
            if (d == 0)
            {
                c = 0;
                m = 0;
                return;
            }
            c = (sumXSquare * sumY - sumX * sumXY) / d;
            m = (y.Count * sumXY - sumX * sumY) / d;
        }
    }
}
