/*
 * Base for calculated graph lines that follow one data channel. After deserialization only the
 * channel's view is known, so it is held until a report is attached and then matched to the report
 * provider showing that view. On detach the view is held again. Setting Channel moves the event
 * subscriptions to the new provider and refreshes unit, plotter, brush, precision and calculation
 * from it.
 */
using System.Linq;
using VelleNix;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports;
using LORRIRIA.Reports.DSViewStates;
using System.Runtime.Serialization;

namespace LORRIRIA.Reports.Graph
{
    public abstract class SingleChannelCalculatedValueLine : CalculatedValueLine
    {
        #region Fields

        /// <summary>
        /// View waiting to be matched to a provider; it is set from the stream or on detach and
        /// cleared once a provider is found.
        /// </summary>
        private ViewStateBase _tempChannel;

        private DataGraphProvider _channel;

        #endregion Fields

        #region Constructor

        protected SingleChannelCalculatedValueLine(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The stream holds only an id; the view itself comes from the ISerializerDestination
            // passed as the streaming context.
            long dsvsID = info.GetInt64("Channel");

            _tempChannel = (context.Context as ISerializerDestination).FetchDSVS(dsvsID);
        }

        #endregion Constructor

        #region Properties

        public DataGraphProvider Channel
        {
            get
            {
                return _channel;
            }
            set
            {
                if (_channel == value)
                    return;

                // Handlers are removed from the old provider and its view first, so a replaced
                // channel no longer updates this line.
                if (_channel != null)
                {
                    _channel.PropertyChanged -= provider_PropertyChanged;
                    _channel.View.ViewPointsChanged -= channel_ViewPointsChanged;
                    _channel.View.PropertyChanged -= channel_PropertyChanged;
                }

                // Assigned before the updates below because UpdateCanBeVisible reads _channel.
                // Setting null only unhooks, so Unit, Plotter and DefaultBrush keep the last
                // channel's values.
                _channel = value;

                if (_channel != null)
                {
                    _channel.PropertyChanged += provider_PropertyChanged;
                    _channel.View.ViewPointsChanged += channel_ViewPointsChanged;
                    _channel.View.PropertyChanged += channel_PropertyChanged;

                    UpdateCanBeVisible();

                    Unit = _channel.View.Unit;
                    // The plotter is chosen by the report from the view's base unit and its
                    // display unit.
                    Plotter = Report.GetPlotterFromBaseUnit(_channel.View.ViewBaseUnit, _channel.View.Unit);

                    DefaultBrush = _channel.LineBrush;

                    UpdatePrecisionResolution();

                    // Raised last, after unit, plotter, brush and precision already describe the
                    // new channel.
                    OnCalculationChanged();
                }
            }
        }

        #endregion Properties
        
        #region Methods

        protected override void ProcessReportAttached()
        {
            base.ProcessReportAttached();

            if (_tempChannel != null)
            {
                // If no provider has that view, Channel stays null and the held view is kept, so
                // it can still be saved or matched on a later reattach.
                Channel = Report.Providers.FirstOrDefault(p => p.View == _tempChannel);
                if (Channel != null)
                    _tempChannel = null;
            }
        }

        protected override void ProcessReportDetached()
        {
            base.ProcessReportDetached();

            // The view is kept before Channel is cleared, so a later attach can find the same
            // provider again.
            if (_channel != null)
                _tempChannel = _channel.View;

            Channel = null;
        }
        
        protected override int GetPrecision()
        {
            // Without a channel, the precision defaults to 2.
            if (_channel == null)
                return 2;

            return _channel.View.Precision;
        }

        protected override void UpdateCanBeVisible()
        {
            // Visible only when a channel is set and that channel is visible.
            CanBeVisible = _channel != null && _channel.Visible;
        }
        
        #endregion Methods

        #region ISerializable Methods

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // Uses the channel's view, or the held view when no channel is set. The id is written
            // under "Channel", the key the deserializing constructor reads.
            long dsvsID = (context.Context as ISerializerDestination).StoreObject(Channel != null ? Channel.View : _tempChannel);

            info.AddValue("Channel", dsvsID);
        }

        #endregion ISerializable Methods
    }
}
