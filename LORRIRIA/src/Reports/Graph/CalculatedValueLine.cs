/*
 * Base for a graph line whose value is calculated from channel view states. Channel property
 * changes, point changes and the line's own requests all end in OnCalculationChanged. That method
 * asks the subclass for the value through GetCalculatedValue and passes it on through
 * OnDisplayValueChanged. Subclasses decide visibility in UpdateCanBeVisible, which runs before a
 * recalculation is attempted.
 */
using LORRIRIA.Reports.DSViewStates;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace LORRIRIA.Reports.Graph
{
    public abstract partial class CalculatedValueLine : ValueLine
    {
        protected CalculatedValueLine()
        {
        }

        protected CalculatedValueLine(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Called on every recalculation, so it must reflect the channels' current values.
        /// </summary>
        protected abstract double GetCalculatedValue();

        /// <summary>
        /// When a channel is shown or hidden (its Visible), visibility is recomputed. If the line is
        /// visible, it takes that channel's unit and refreshes precision before recalculating. A
        /// unit change takes the channel's new unit and recalculates.
        /// </summary>
        protected void channel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var channel = sender as ViewStateBase;
            if (channel != null)
            {
                switch (e.PropertyName)
                {
                    case "Visible":
                        UpdateCanBeVisible();
                        if (IsVisible)
                        {
                            Unit = channel.Unit;
                            UpdatePrecisionResolution();
                            OnCalculationChanged();
                        }
                        break;

                    // Unlike the Visible case, this does not refresh precision before
                    // recalculating.
                    case "Unit":
                        UpdateCanBeVisible();
                        if (IsVisible)
                        {
                            Unit = channel.Unit;
                            OnCalculationChanged();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Any change to a channel's points triggers a recalculation, whether or not the line is
        /// visible.
        /// </summary>
        protected void channel_ViewPointsChanged(object sender, ViewPointsChangedEventArgs e)
        {
            OnCalculationChanged();
        }

        protected void OnCalculationChanged()
        {
            double newValue = GetCalculatedValue();
            OnDisplayValueChanged(newValue);
        }

        protected abstract void UpdateCanBeVisible();

        /// <summary>
        /// Added child view states get the property handler and removed ones lose it. Items that
        /// are not a ViewStateBase are skipped by OfType. Removing with a new delegate instance
        /// works because delegates with the same target and method compare equal.
        /// </summary>
        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (ViewStateBase child in e.NewItems.OfType<ViewStateBase>())
                {
                    child.PropertyChanged += new PropertyChangedEventHandler(DefaultChannel_PropertyChanged);
                }
            }

            if (e.OldItems != null)
            {
                foreach (ViewStateBase child in e.OldItems.OfType<ViewStateBase>())
                {
                    child.PropertyChanged -= new PropertyChangedEventHandler(DefaultChannel_PropertyChanged);
                }
            }
        }
    }
}
