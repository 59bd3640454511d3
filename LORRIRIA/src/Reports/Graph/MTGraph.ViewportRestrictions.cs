/*
 * Defines viewport constraints for MTGraph and a base class for calculated lines that combine
 * several channels. Each constraint's Apply takes the proposed data rectangle and returns an
 * adjusted one. They clamp the vertical range, enforce minimum heights or widths, freeze the Y
 * axis, or pin the visible window to the latest sample time. The multi-channel line saves its
 * channels as view keys and resolves them to report providers only once the report is attached.
 * Its collection-changed handler then wires provider events and refreshes unit, plotter, brush and
 * the calculated value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using VelleNix;
using System.Windows.Controls;
using LORRIRIA.Helper_Classes;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Windows.Media.TextFormatting;
using LORRIRIA.Reports.DSViewStates;
using Microsoft.Research.DynamicDataDisplay.ViewportConstraints;
using System.Runtime.Serialization;

namespace LORRIRIA.Reports.Graph
{
    public partial class MTGraph : MTReport
    {
        #region Restrictions

        public class MaxSizeRestrictionMT : ViewportConstraint
        {
            private long LeftBound;
            private long minWidthTicks;

            /// <summary>
            /// A proposal that starts left of LeftBound is replaced by a window that starts at
            /// LeftBound and is minWidthTicks wide. The Y range is then kept overlapping roughly
            /// -0.5 to 1.5 by clamping YMin down to 1.5, or by shifting the rectangle so YMax lands
            /// at -0.5.
            /// </summary>
            public override DataRect Apply(DataRect oldDataRect, DataRect newDataRect, Viewport2D viewport)
            {
                if (newDataRect.XMin < LeftBound)
                    newDataRect = new Rect(LeftBound, newDataRect.YMin, minWidthTicks, newDataRect.Height);
                
                if (newDataRect.YMin > 1.5)
                    newDataRect.YMin = 1.5;

                // Setting YMin to -0.5 minus the height moves the whole rectangle, so its top sits
                // exactly at -0.5 and the height stays the same.
                if (newDataRect.YMax < -0.5)
                    newDataRect.YMin = -0.5 - newDataRect.Height;

                return newDataRect;
            }
        }

        public class MinimalSizeRestrictionMT : ViewportConstraint
        {
            private GraphDatasetNormaliser _normaliser;
            internal MinimalSizeRestrictionMT(GraphDatasetNormaliser normaliser)
            {
                this._normaliser = normaliser;
            }

            /// <summary>
            /// The minimum height is 50 times the normaliser's minimum resolution. For example, a
            /// resolution of 0.01 forces a height of at least 0.5.
            /// </summary>
            public override DataRect Apply(DataRect oldDataRect, DataRect newDataRect, Viewport2D viewport)
            {
                if (newDataRect.Height < this._normaliser.GetMinResolution() * 50)
                {
                    newDataRect.Height = this._normaliser.GetMinResolution() * 50;
                }

                return newDataRect;
            }
        }

        public class LockVerticalRestriction : ViewportConstraint
        {
            /// <summary>
            /// Both YMin and Height are copied from the previous rectangle, so panning or zooming
            /// changes only the X range.
            /// </summary>
            public override DataRect Apply(DataRect oldDataRect, DataRect newDataRect, Viewport2D viewport)
            {
                newDataRect.YMin = oldDataRect.YMin;
                newDataRect.Height = oldDataRect.Height;
                return newDataRect;
            }
        }

        public class MinimalSizeXRestriction : ViewportConstraint
        {
            private long MinTicks;
            /// <summary>
            /// A window narrower than five MinTicks is widened to exactly five. It is shifted left
            /// by 2.5 MinTicks, so it is centred on the old left edge. For example, MinTicks 10,
            /// XMin 100 and width 20 give XMin 75 and width 50.
            /// </summary>
            public override DataRect Apply(DataRect oldDataRect, DataRect newDataRect, Viewport2D viewport)
            {
                if (newDataRect.Width < this.MinTicks * 5)
                {
                    newDataRect.Location = new Point(newDataRect.XMin - this.MinTicks * 2.5, newDataRect.YMin);
                    newDataRect.Width = this.MinTicks * 5;
                }

                return newDataRect;
            }
        }

        public class ScrollHorizontalRestriction : ViewportConstraint
        {
            double width;
            /// <summary>
            /// Keeps the window's right edge one second past the latest timestamp among the graph's
            /// children, whatever pan is proposed. The width is fixed by the first rectangle seen.
            /// </summary>
            public override DataRect Apply(DataRect oldDataRect, DataRect newDataRect, Viewport2D viewport)
            {
                ChartPlotter plotter = null;

                // When the viewport belongs to a dependent plotter, the main ChartPlotter behind
                // it supplies the DataContext and axis.
                if (viewport?.Plotter is DependentPlotter)
                {
                    plotter = (viewport.Plotter as DependentPlotter).Plotter as ChartPlotter;
                }
                else
                {
                    plotter = viewport?.Plotter as ChartPlotter;
                }
                
                // Without a plotter, a graph with children, or a horizontal axis, the proposal
                // passes through unchanged.
                if (plotter == null || (plotter.DataContext as MTGraph)?.Children == null || !(plotter.DataContext as MTGraph).Children.Any() || plotter.MainHorizontalAxis == null)
                    return newDataRect;

                // A child with no times yields default(DateTime) from LastOrDefault, so it never
                // wins the Max over a child that has data.
                DateTime maxDate = (plotter.DataContext as MTGraph).Children.Max(a => a.Time.LastOrDefault()).ToUniversalTime();
                DateTime maxDatePlusOne = maxDate.AddSeconds(1);
                double doubleValue = ((plotter.MainHorizontalAxis as HorizontalAxis).ConvertToDouble(maxDatePlusOne.Ticks));

                // The width is captured only once, while it is still zero, so later zooming cannot
                // change the visible span.
                if (width == 0)
                    width = oldDataRect.Width;
                
                newDataRect.XMin = doubleValue - width;
                newDataRect.Width = width;
                
                return newDataRect;
            }
        }

        #endregion Restrictions
    }

    public abstract class MultiChannelCalculatedValueLine : CalculatedValueLine
    {
        private readonly ObservableCollection<DataGraphProvider> _channels = new ObservableCollection<DataGraphProvider>();
        IEnumerable<ViewStateBase> _tempChannels;

        protected MultiChannelCalculatedValueLine()
            : base()
        {
        }

        /// <summary>
        /// The channels were written as view keys in GetObjectData; ProcessReportAttached turns
        /// them into the report's providers.
        /// </summary>
        protected MultiChannelCalculatedValueLine(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The saved keys are resolved to view states through the serializer destination. They
            // are held until ProcessReportAttached can match them to the report's providers.
            _tempChannels = ((long[])info.GetValue("Channels", typeof(long[]))).Select(a => (context.Context as ISerializerDestination).FetchDSVS(a)).ToArray();
        }

        public ObservableCollection<DataGraphProvider> Channels
        {
            get
            {
                return _channels;
            }
        }

        /// <summary>
        /// The query is re-evaluated on each access, so it reflects current Visible flags.
        /// </summary>
        protected IEnumerable<DataGraphProvider> VisibleChannels
        {
            get { return _channels.Where(a => a.Visible); }
        }

        /// <summary>
        /// Subscribes to or unsubscribes from each added or removed provider and its view. It then
        /// recomputes precision and visibility.
        /// </summary>
        private void Channels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (DataGraphProvider provider in e.NewItems)
                {
                    provider.PropertyChanged += provider_PropertyChanged;
                    provider.View.ViewPointsChanged += channel_ViewPointsChanged;
                    provider.View.PropertyChanged += channel_PropertyChanged;
                }
            }

            if (e.OldItems != null)
            {
                foreach (DataGraphProvider provider in e.OldItems)
                {
                    provider.PropertyChanged -= provider_PropertyChanged;
                    provider.View.ViewPointsChanged -= channel_ViewPointsChanged;
                    provider.View.PropertyChanged -= channel_PropertyChanged;
                }
            }

            this.UpdatePrecisionResolution();

            this.UpdateCanBeVisible();

            // The first visible channel decides the line's unit, plotter and default brush.
            if (this.CanBeVisible)
            {
                var provider = _channels.First(a => a.Visible);

                this.Unit = provider.View.Unit;
                this.Plotter = Report.GetPlotterFromBaseUnit(provider.View.ViewBaseUnit, provider.View.Unit);
                this.DefaultBrush = provider.LineBrush;

                this.OnCalculationChanged();
            }
        }

        protected override int GetPrecision()
        {
            var channels = this.VisibleChannels;

            // With no visible channels the precision falls back to 2. Otherwise the highest
            // precision among the visible channels is used.
            if (channels.Count() == 0)
                return 2;

            return channels.Max(a => a.View.Precision);
        }

        protected override double GetCalculatedValue()
        {
            var channels = this.VisibleChannels.Where(a => a.View.Values.Any());

            // Channels that are visible but hold no values are excluded. If none remain, the
            // result is NaN rather than a call into the derived calculation.
            if (channels.Count() == 0)
                return double.NaN;

            return this.GetCalculatedValueInternal(channels);
        }

        protected override void UpdateCanBeVisible()
        {
            var visibleChannel = _channels.FirstOrDefault(a => a.Visible);
            this.CanBeVisible = (visibleChannel != null);

            if (this.CanBeVisible)
            {
                this.DefaultBrush = visibleChannel.LineBrush;
            }
        }

        protected override void ProcessReportAttached()
        {
            base.ProcessReportAttached();

            // The handler is attached before the saved channels are added, so each added provider
            // gets its event subscriptions.
            this.Channels.CollectionChanged += new NotifyCollectionChangedEventHandler(Channels_CollectionChanged);

            if (_tempChannels != null)
            {
                foreach (ViewStateBase channel in _tempChannels)
                {
                    // Views with no matching provider in the report are dropped silently.
                    var provider = Report.Providers.FirstOrDefault(a => a.View == channel);
                    if (provider != null)
                        Channels.Add(provider);
                }
                // Clearing the pending list keeps a later re-attach from adding the same providers
                // twice.
                _tempChannels = null;
            }
        }

        protected override void ProcessReportDetached()
        {
            base.ProcessReportDetached();
            // The channels are removed one by one while the handler is still attached, so it
            // unhooks each (a Clear's Reset carries no old items).
            foreach (DataGraphProvider provider in this.Channels.ToArray())
                this.Channels.Remove(provider);
            this.Channels.CollectionChanged -= this.Channels_CollectionChanged;
        }

        protected abstract double GetCalculatedValueInternal(IEnumerable<DataGraphProvider> visibleChannelsWithData);

        #region GetObjectData

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            var serializer = context.Context as ISerializerDestination;

            // Each channel is stored as its view's serializer key. The deserialization constructor
            // reads these back as a long array.
            info.AddValue("Channels", this.Channels.Select(a => serializer.StoreObject(a.View)).ToArray());
        }

        #endregion
    }
}
