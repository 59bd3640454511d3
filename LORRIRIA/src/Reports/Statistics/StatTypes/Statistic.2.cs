/*
 * Defines an abstract, serializable base for statistics that subclasses compute over a clipped
 * dataset through GetResult. Display name and description are looked up in a resource manager by a
 * subclass-supplied key, falling back to the key itself. Subscription to the CalculationChanged
 * event is updated without locks, and its handler field is left out of serialization. Shared
 * helpers format numbers with a view's format string, precision and unit label, and statistics
 * sort by their localized name.
 */
using VelleNix.Helpers;
using LORRIRIA.Properties;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using LORRIRIA.Reports.DSViewStates;
using MTCommon.Extensions;
using System.Windows;
using MTCommon;

namespace LORRIRIA.Reports.Statistics.StatTypes
{
    [Serializable]
    public abstract class Statistic : NotifyPropertyChangedBase, IComparable<Statistic>, ICloneable, IComparable
    {
        /// <summary>
        /// Marked NonSerialized so subscribers are not carried into serialized data; after
        /// deserialization the field starts null until something subscribes.
        /// </summary>
        [NonSerialized]
        EventHandler calculationChangedHandler;
        public event EventHandler CalculationChanged
        {
            add
            {
                EventHandler expected;
                EventHandler current = this.calculationChangedHandler;
                // Compare-and-swap loop: if another thread changed the field between the read and
                // the write, CompareExchange returns that newer value, which differs from
                // expected, so the combine is retried on it.
                do
                {
                    expected = current;
                    EventHandler updated = (EventHandler) Delegate.Combine(expected, value);
                    current = Interlocked.CompareExchange<EventHandler>(ref this.calculationChangedHandler, updated, expected);
                }
                while (current != expected);
            }
            remove
            {
                EventHandler expected;
                EventHandler current = this.calculationChangedHandler;
                do
                {
                    expected = current;
                    EventHandler updated = (EventHandler) Delegate.Remove(expected, value);
                    current = Interlocked.CompareExchange<EventHandler>(ref this.calculationChangedHandler, updated, expected);
                }
                while (current != expected);
            }
        }
        public string UniqueName
        {
            get
            {
                // The text is the decimal form of GetHashCode, so two statistics with equal hash
                // codes get the same name.
                return GetHashCode().ToString();
            }
        }
        public virtual string Name
        {
            get
            {
                string res = StatisticsRes.ResourceManager.GetString(NameResource);
                // A null, empty or whitespace lookup result falls back to the raw key; for
                // example, a key with no resource entry is shown as the key text.
                return string.IsNullOrWhiteSpace(res) ? NameResource : res;
            }
        }        
        protected abstract string NameResource { get; }
        public string Description
        {
            get
            {
                string res = StatisticsRes.ResourceManager.GetString(DescriptionResource);
                return string.IsNullOrWhiteSpace(res) ? DescriptionResource : res;
            }
        }
        protected abstract string DescriptionResource { get; }
        protected static string FormatDouble(ViewStateBase view, double value, bool appendUnit)
        {
            string res = String.Format(view.ValueStringFormat, value);
            if (appendUnit)
                res += " " + view.Unit.Label;
            return res;
        }
        protected static string FormatHighPrecisionDouble(ViewStateBase view, double value, bool appendUnit)
        {
            // Passes two more than the view's Precision to Round, so a precision of 2 becomes 4.
            string res = value.Round(view.Precision + 2).ToString();
            if (appendUnit)
                res += " " + view.Unit.Label;
            return res;
        }
        public abstract object GetResult(ClippedDatasetVM set, bool appendUnit);
        protected virtual void OnCalculationChanged()
        {
            // The handler is copied to a local first, so a concurrent remove between the null
            // check and the call cannot null the delegate being invoked.
            EventHandler handler = this.calculationChangedHandler;
            if (handler != null)
                handler(this, new EventArgs());
        }
        internal void RefreshLocalization()
        {
            OnPropertyChanged("Name");
            OnPropertyChanged("Result");
        }
        public virtual object Clone()
        {
            // Builds a fresh instance of the runtime type through its public parameterless
            // constructor, so no field values are copied, and the event is then raised on the
            // clone.
            Statistic clone = Activator.CreateInstance(this.GetType()) as Statistic;
            clone.OnCalculationChanged();
            return clone;
        }

        #region ToString
        public override string ToString()
        {
            return Name;
        }
        #endregion ToString
        #region IComparable Members
        public int CompareTo(Statistic other)
        {
            // A null other returns -1; otherwise the order is the culture-sensitive comparison of
            // the localized names.
            return other == null ? -1 : Name.CompareTo(other.Name);            
        }

        public int CompareTo(object obj)
        {
            // An object that is not a Statistic becomes null through the as cast, so it also
            // yields -1.
            return CompareTo(obj as Statistic);
        }
        #endregion IComparable Members
    }

    public enum StatCategories {Basic, Appearance, Fugitive, Uknown}
}
