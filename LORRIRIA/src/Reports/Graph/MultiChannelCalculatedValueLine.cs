/*
 * Provides value lines computed over several graph channels at once; maximum and minimum are
 * concrete cases that pool every point of the visible channels. The abstract base keeps an
 * observable channel list that reacts only once the line is attached to a report. Adding or
 * removing providers then wires their change events and refreshes precision and visibility. It
 * also adopts unit, plotter and brush from the first visible channel before recalculating. Pending
 * channel views are resolved to report providers on attach, and serialization writes the channel
 * views as ids obtained from the serializer destination.
 */
using VelleNix.Units;
using VelleNix.Units.Pressures;
using VelleNix.Units.Temperatures;
using LORRIRIA.Dialogs;
using LORRIRIA.Dialogs.AdvancedGraphProperties;
using LORRIRIA.Dialogs.ManageGraphChannels;
using LORRIRIA.Dialogs.ManageGraphLines;
using LORRIRIA.Dialogs.NullDataPointsDialog;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Helper_Classes.ColorGenerator;
using LORRIRIA.Helper_Classes.Printing;
using LORRIRIA.Metrics;
using LORRIRIA.Monitor.Dashboard;
using LORRIRIA.PacketEngine.dataReceivedEventArgs;
using LORRIRIA.PacketEngine.PacketDefinitions;
using LORRIRIA.Properties;
using LORRIRIA.Reports.DSViewStates;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Reports.Graph
{
    [Serializable]
    public sealed class MaximumValueLine : MultiChannelCalculatedValueLine
    {
        #region Properties (3) 

        public override string Name
        {
            get
            {
                return StatisticsRes.MaximumName;
            }
        }

        public override string Description
        {
            get
            {
                return StatisticsRes.MaximumDesc;
            }
        }

        protected override string DefaultDisplayLabel
        {
            get
            {
                return LineManagementRes.MaximumDefaultLabel;
            }
        }

        #endregion Properties 

        #region Methods (1) 

        // Protected Methods (1) 

        protected override double GetCalculatedValueInternal(IEnumerable<DataGraphProvider> visibleChannelsWithData)
        {
            // Pools every point of every channel passed in, so channel A {1, 5} and channel B {7}
            // give 7; the caller guarantees at least one point, which Max needs.
            return visibleChannelsWithData.SelectMany(a => a.View.Values.Select(e => e.Value)).Max();
        }

        #endregion Methods 
    }

    [Serializable]
    public sealed class MinimumValueLine : MultiChannelCalculatedValueLine
    {
        #region Properties (3) 

        public override string Name
        {
            get
            {
                return StatisticsRes.MinimumName;
            }
        }

        public override string Description
        {
            get
            {
                return StatisticsRes.MinimumDesc;
            }
        }

        protected override string DefaultDisplayLabel
        {
            get
            {
                return LineManagementRes.MinimumDefaultLabel;
            }
        }

        #endregion Properties 

        #region Methods (1) 

        // Protected Methods (1) 

        protected override double GetCalculatedValueInternal(IEnumerable<DataGraphProvider> visibleChannelsWithData)
        {
            // Uses the same pooling as the maximum line, so the A {1, 5}, B {7} example gives 1.
            return visibleChannelsWithData.SelectMany(a => a.View.Values.Select(e => e.Value)).Min();
        }

        #endregion Methods 
    }

    public abstract class MultiChannelCalculatedValueLine : CalculatedValueLine
    {
        /// <summary>
        /// Additions cause event wiring only after ProcessReportAttached has subscribed
        /// Channels_CollectionChanged.
        /// </summary>
        private readonly ObservableCollection<DataGraphProvider> _channels = new ObservableCollection<DataGraphProvider>();

        /// <summary>
        /// Holds channel views waiting for a report; ProcessReportAttached maps them to providers
        /// and then clears the field.
        /// </summary>
        private IEnumerable<ViewStateBase> _tempChannels;

        protected MultiChannelCalculatedValueLine()
        {
        }

        public ObservableCollection<DataGraphProvider> Channels
        {
            get
            {
                return _channels;
            }
        }

        /// <summary>
        /// Re-evaluated on every enumeration, so it reflects each provider's current Visible flag.
        /// </summary>
        protected IEnumerable<DataGraphProvider> VisibleChannels
        {
            get
            {
                return Channels.Where(a => a.Visible);
            }
        }

        protected abstract double GetCalculatedValueInternal(IEnumerable<DataGraphProvider> visibleChannelsWithData);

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

            // Visibility is refreshed before the unit and plotter are copied, and the First call
            // below relies on CanBeVisible being true only when some channel is visible.
            UpdatePrecisionResolution();
            UpdateCanBeVisible();

            if (CanBeVisible)
            {
                DataGraphProvider dataGraphProvider = _channels.First(a => a.Visible);
                this.Unit = dataGraphProvider.View.Unit;
                this.Plotter = this.Report.GetPlotterFromBaseUnit(dataGraphProvider.View.ViewBaseUnit, dataGraphProvider.View.Unit);
                this.DefaultBrush = dataGraphProvider.LineBrush;

                OnCalculationChanged();
            }
        }

        protected override int GetPrecision()
        {
            IEnumerable<DataGraphProvider> visibleChannels = VisibleChannels;
            // Returns two decimals while nothing is visible; otherwise the finest precision wins,
            // so precisions of 1 and 3 give 3.
            if (visibleChannels.Count() == 0)
                return 2; // Default precision while no channel is visible

            return visibleChannels.Max(a => a.View.Precision);
        }

        protected override double GetCalculatedValue()
        {
            // Dropping empty channels, and returning NaN when none remain, keeps Max and Min from
            // receiving an empty sequence, which would throw.
            IEnumerable<DataGraphProvider> visibleChannelsWithData = VisibleChannels.Where(a => a.View.Values.Any());
            if (visibleChannelsWithData.Count() == 0)
                return double.NaN;

            return this.GetCalculatedValueInternal(visibleChannelsWithData);
        }

        protected override void UpdateCanBeVisible()
        {
            // CanBeVisible depends only on whether any channel is visible, even if that channel
            // has no data, and the brush follows that channel.
            DataGraphProvider channel = _channels.FirstOrDefault(a => a.Visible);
            this.CanBeVisible = (channel != null);

            if (CanBeVisible)
            {
                this.DefaultBrush = channel.LineBrush;
            }
        }

        protected override void ProcessReportAttached()
        {
            base.ProcessReportAttached();

            Channels.CollectionChanged += Channels_CollectionChanged;

            if (_tempChannels != null)
            {
                foreach (ViewStateBase channel in _tempChannels)
                {
                    // Matches by view reference; views that have no provider in the report are
                    // dropped.
                    DataGraphProvider dataGraphProvider = Report.Providers.FirstOrDefault(a => a.View == channel);
                    if (dataGraphProvider != null)
                        Channels.Add(dataGraphProvider);
                }

                _tempChannels = null;
            }
        }

        protected override void ProcessReportDetached()
        {
            base.ProcessReportDetached();

            // Handlers are removed one by one before Clear because Clear raises a Reset
            // notification without OldItems, so the collection handler could not unsubscribe them.
            // That handler still runs once for the reset and leaves the line not visible.
            foreach (DataGraphProvider provider in Channels)
            {
                provider.PropertyChanged -= provider_PropertyChanged;
                provider.View.ViewPointsChanged -= channel_ViewPointsChanged;
                provider.View.PropertyChanged -= channel_PropertyChanged;
            }
            Channels.Clear();
            Channels.CollectionChanged -= Channels_CollectionChanged;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Expects the streaming context to carry an ISerializerDestination. ToArray forces
            // StoreObject to run here for each channel view, and the resulting ids are stored
            // under _Channels.
            ISerializerDestination serializer = context.Context as ISerializerDestination;
            IEnumerable<long> something = Channels.Select(a => serializer.StoreObject(a.View));
            info.AddValue("_Channels", something.ToArray());
        }
    }
}
