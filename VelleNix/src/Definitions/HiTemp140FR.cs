/*
 * Defines the F-type high-temperature logger on HT140. It turns trigger settings on, passes .25 to
 * the reading-rate loader and sets its own name and description.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions
{
    internal class HiTemp140FR : HT140
    {
        internal HiTemp140FR(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Properties
        protected override bool HasTriggerSettings => true;
        #endregion Properties

        #region Method Overrides
        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(.25);
        }

        protected override void InitializeName()
        {
            Name = "HiTemp140F";
            Description = "High Pressure/High Temperature Bluetooth Logger, F type";
        }

        protected override void DefineChannels()
        {
            base.DefineChannels();
            // Keeps the channels the HT140 base defines and narrows the first one's sensor range
            // to -200 through 260.
            Channels[0].SetSensorRange(-200, 260);
        }
        #endregion
    }
}
