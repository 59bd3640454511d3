using VelleNix.Channels;

namespace VelleNix
{
    /// <summary>
    /// Wind101A Logger
    /// </summary>
    internal class Wind101A : Device_BoardR
    {
        // The factory hands this class the older boards of its model by major revision, so
        // the logger's own revision is the one supported.
        internal Wind101A(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(modelInformation.Revision.Major, modelInformation.Revision.Minor, modelInformation.Revision.Minor), false, true)
        {
        }

        #region Methods

        protected override void InitializeName()
        {
            Name = "Wind101B";
            Description = "Peak Wind Speed Logger";
        }

        protected override void InitializeRealtimeFeatures()
        {
            Features.RealTime = new RealTimeFeatures(900, 1.0, true);
        }

        protected override void InitializeEngineeringUnitsFeature()
        {
            // Engineering units are always off for this model.
            Features.HasEngineeringUnits = false;
        }

        protected override void DefineChannels()
        {
            Channels.Channel ch1 = new WindChannel();
            // This is the only channel, so one reading is exactly this channel's length.
            ReadingByteLength = ch1.Length;
            MeasurementChannels.Add(ch1);
        }
        #endregion
    }
}
