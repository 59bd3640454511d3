/*
 * Defines a calculated line bound to one channel provider. After deserialization, only the stored
 * view state is known. It is held until a report is attached, and then resolved to the provider
 * whose View is that same object. Assigning Channel moves the event subscriptions to the new
 * provider and copies its unit, plotter, brush and precision into the line. Saving writes the
 * channel's view through the storage controller as a reference under "channel".
 */
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using VelleNix.Units;
using ObdaLio.Helpers;
using ObdaLio.Serialization;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports.DSViewStates;
using MTReportUI.Resources;

namespace LORRIRIA.Reports.Graph
{
    public abstract class SingleChannelCalculatedValueLine : CalculatedValueLine
    {
        private ViewStateBase _tempChannel;
        private DataGraphProvider _channel;

        /// <summary>
        /// No report is attached yet, so the provider cannot be looked up here. The fetched view
        /// state waits in _tempChannel until ProcessReportAttached.
        /// </summary>
        protected SingleChannelCalculatedValueLine(SerializationInfo info, StreamingContext context) : base (info, context)
        {
            var tempChannelRef = info.GetInt64("channel");
            var storageController = context.Context as ISerializerDestination;
            _tempChannel = storageController.FetchDSVS(tempChannelRef);
        }

        public DataGraphProvider Channel
        {
            get
            {
                return _channel;
            }

            set
            {
                // Returning early on the same value keeps the handlers from being subscribed
                // twice.
                if(_channel == value)
                {
                    return;
                }

                // The old provider's three handlers are removed before the swap, so it no longer
                // drives this line.
                if(_channel != null)
                {
                    _channel.PropertyChanged -= provider_PropertyChanged;
                    _channel.View.ViewPointsChanged -= channel_ViewPointsChanged;
                    _channel.View.PropertyChanged -= channel_PropertyChanged;
                }

                _channel = value;

                // When the new value is null, unit, plotter, brush and precision keep their
                // previous values.
                if(_channel != null)
                {
                    _channel.PropertyChanged += provider_PropertyChanged;
                    _channel.View.ViewPointsChanged += channel_ViewPointsChanged;
                    _channel.View.PropertyChanged += channel_PropertyChanged;
                    UpdateCanBeVisible();

                    Unit = _channel.View.Unit;
                    Plotter = Report.GetPlotterFromBaseUnit(_channel.View.ViewBaseUnit, _channel.View.Unit);
                    DefaultBrush = _channel.LineBrush;
                    UpdatePrecisionResolution();
                    OnCalculationChanged();
                }
            }
        }

        protected override void ProcessReportAttached()
        {
            base.ProcessReportAttached();

            // The match uses reference equality with each provider's View. If none matches,
            // Channel stays null. _tempChannel is then cleared, so a later attach does not resolve
            // it again.
            if(_tempChannel != null)
            {
                Channel = Report.Providers.FirstOrDefault(p => p.View == this._tempChannel);
                _tempChannel = null;
            }
        }

        protected override void ProcessReportDetached()
        {
            base.ProcessReportDetached();

            // Setting null drops all subscriptions held on the provider.
            Channel = null;
        }

        protected override int GetPrecision()
        {
            if(_channel == null)
            {
                // Two is the fallback precision while no channel is bound.
                return 2;
            }

            return _channel.View.Precision;
        }

        protected override void UpdateCanBeVisible()
        {
            // The line can be shown only while bound to a channel that is itself Visible.
            CanBeVisible = _channel == null ? false : _channel.Visible;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // A context holding an ISerializerDestination and a non-null Channel are needed here.
            // The stored reference is what the constructor reads back.
            var storageController = context.Context as ISerializerDestination;
            var tempChannel = storageController.StoreObject(this.Channel.View);
            info.AddValue("channel", tempChannel);
        }
    }
}
