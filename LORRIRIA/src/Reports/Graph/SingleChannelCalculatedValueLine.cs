using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports.DSViewStates;
using System.Linq;
using System.Runtime.Serialization;

namespace LORRIRIA.Reports.Graph
{
    //------------------------------------------------------------------
    /// <summary>
    /// Abstract class representing a calculation done on one sensor.
    /// </summary>
    //------------------------------------------------------------------
    public abstract class SingleChannelCalculatedValueLine : CalculatedValueLine
    {
        #region Fields

        /// <summary>
        /// Holds the view state read while deserializing until a Report is attached and the
        /// matching provider can be looked up.
        /// </summary>
        private ViewStateBase _tempChannel;
        private DataGraphProvider _channel;

        #endregion

        #region Constructors

        //------------------------------------------------------------------
        /// <summary>
        /// Constructor for Deserializing
        /// </summary>
        //------------------------------------------------------------------
        protected SingleChannelCalculatedValueLine()
        {
        }

        protected SingleChannelCalculatedValueLine(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The "is var" pattern always matches, so the fetch always runs. GetInt64 throws if
            // "ChannelID" was not stored.
            if (info.GetInt64("ChannelID") is var id)
                _tempChannel = (context.Context as ISerializerDestination).FetchDSVS(id);
        }

        #endregion

        #region Public Properties
        //------------------------------------------------------------------
        /// <summary>
        /// Channel to use for calculations
        /// </summary>
        //------------------------------------------------------------------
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

                // Unhooks from the old provider first, so the old channel's changes stop driving
                // this line.
                if (_channel != null)
                {
                    _channel.PropertyChanged -= provider_PropertyChanged;
                    _channel.View.ViewPointsChanged -= channel_ViewPointsChanged;
                    _channel.View.PropertyChanged -= channel_PropertyChanged;
                }

                _channel = value;

                // Setting null only unhooks. Unit, Plotter, DefaultBrush and precision keep the
                // values of the last channel.
                if (_channel != null)
                {
                    _channel.PropertyChanged += provider_PropertyChanged;
                    _channel.View.ViewPointsChanged += channel_ViewPointsChanged;
                    _channel.View.PropertyChanged += channel_PropertyChanged;

                    // Unit, plotter, brush and precision are taken from the new channel before
                    // OnCalculationChanged, so the recalculation uses them.
                    UpdateCanBeVisible();
                    Unit = _channel.View.Unit;
                    Plotter = Report.GetPlotterFromBaseUnit(_channel.View.ViewBaseUnit, _channel.View.Unit);

                    DefaultBrush = _channel.LineBrush;

                    UpdatePrecisionResolution();
                    OnCalculationChanged();
                }
            }
        }

        #endregion

        #region Overrides

        //------------------------------------------------------------------
        /// <summary>
        /// Updates the channel when the Report has been attached.
        /// </summary>
        //------------------------------------------------------------------
        protected override void ProcessReportAttached()
        {
            base.ProcessReportAttached();

            if (_tempChannel != null)
            {
                // If no provider of this report wraps the saved view state, Channel becomes null
                // and the view state is kept, so the line can still be saved.
                Channel = Report.Providers.FirstOrDefault(p => p.View == _tempChannel);
                if (Channel != null)
                    _tempChannel = null;
            }
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Clears the channel when the Report has been detached.
        /// </summary>
        //------------------------------------------------------------------
        protected override void ProcessReportDetached()
        {
            base.ProcessReportDetached();

            // Detaching unhooks all provider and view events through the Channel setter.
            Channel = null;
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Gets the precision to round calculated values to
        /// </summary>
        /// <returns>Precision</returns>
        //------------------------------------------------------------------
        protected override int GetPrecision()
        {
            // Falls back to 2 decimal places while no channel is set.
            return _channel?.View.Precision ?? 2;
        }

        protected override void UpdateCanBeVisible()
        {
            CanBeVisible = (_channel != null) && _channel.Visible;
        }

        #endregion

        #region Interface Implementations

        //------------------------------------------------------------------
        /// <summary>
        /// Gets an object containing the serialized data for this instance.
        /// </summary>
        /// <param name="info">Serializer object.</param>
        /// <param name="context">Serialize context</param>
        //------------------------------------------------------------------
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // The channel's view, or the held one when no channel is set, is stored through the
            // serializer destination and referenced by id. The deserializing constructor resolves
            // the same id with FetchDSVS.
            var id = (context.Context as ISerializerDestination).StoreObject(Channel != null ? Channel.View : _tempChannel);
            info.AddValue("ChannelID", id);
        }
        #endregion
    }
}
