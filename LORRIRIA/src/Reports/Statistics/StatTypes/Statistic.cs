/*
 * Serves as the abstract base for report statistics. Subclasses supply resource keys for the name
 * and description, and compute a result from a clipped dataset. The base resolves localized text,
 * falling back to the raw key. It formats doubles using a view's format string and unit, and
 * orders statistics by display name.
 */
using MTCommon.Extensions;
using System;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public abstract class Statistic : MTCommon.NotifyPropertyChangedBase, IComparable<Statistic>, IComparable, ICloneable
    {
        /// <summary>
        /// The event's backing field is excluded from serialization, so subscribers are not
        /// serialized along with the statistic.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler CalculationChanged;

        public string UniqueName
        {
            get
            {
                // The value follows whatever GetHashCode returns for the runtime type.
                return GetHashCode().ToString();
            }
        }

        protected abstract string NameResource { get; }

        public virtual string Name
        {
            get
            {
                // A missing or blank resource falls back to the key itself, so the UI shows the
                // key rather than an empty label.
                var name = LORRIRIA.Properties.StatisticsRes.ResourceManager.GetString(NameResource);

                if (string.IsNullOrWhiteSpace(name))
                {
                    name = NameResource;
                }

                return name;
            }
        }

        protected abstract string DescriptionResource { get; }

        public string Description
        {
            get
            {
                var description = LORRIRIA.Properties.StatisticsRes.ResourceManager.GetString(DescriptionResource);

                if (string.IsNullOrWhiteSpace(description))
                {
                    description = DescriptionResource;
                }

                return description;
            }
        }

        public abstract object GetResult(LORRIRIA.Reports.Statistics.ClippedDatasetVM set, bool appendUnit);

        protected static string FormatDouble(LORRIRIA.Reports.DSViewStates.ViewStateBase view, double value, bool appendUnit)
        {
            // The view's composite format is applied to the value; with "{0:F2}", 3.14159 gives
            // "3.14", plus " " and the unit label when requested.
            string key = string.Format(view.ValueStringFormat, value);

            if (appendUnit)
                key += " " + view.Unit.Label;
            return key;
        }

        protected static string FormatHighPrecisionDouble(LORRIRIA.Reports.DSViewStates.ViewStateBase view, double value, bool appendUnit)
        {
            // Precision + 2 is passed to the Round extension, so a view with Precision 2 asks for
            // 4 digits.
            string key = value.Round(view.Precision + 2).ToString();
            if (appendUnit)
                key += " " + view.Unit.Label;
            return key;
        }

        protected virtual void OnCalculationChanged()
        {
            CalculationChanged?.Invoke(this, new EventArgs());
        }

        internal void RefreshLocalization()
        {
            // Both getters look up resources on every read, so raising these notifications makes
            // bindings pick up the current culture.
            OnPropertyChanged(nameof(Name));
            OnPropertyChanged(nameof(Description));
        }

        #region clone, comparing
        public virtual object Clone()
        {
            // The runtime type needs a public parameterless constructor; only the type is
            // reproduced, not any state.
            var clone = Activator.CreateInstance(this.GetType()) as Statistic;
            clone.OnCalculationChanged();
            return clone;
        }

        public override string ToString()
        {
            return Name;
        }

        public int CompareTo(Statistic other)
        {
            // A null, or a non-Statistic object via CompareTo(object), yields -1.
            if (other == null)
                return -1;

            return Name.CompareTo(other.Name);
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as Statistic);
        }
        #endregion
    }
}
