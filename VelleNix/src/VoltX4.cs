using VelleNix.Channels;

namespace VelleNix
{
    /// <summary>
    /// VoltProcess4 X Logger
    /// </summary>
    internal class VoltX4 : VoltMultichannelXDevice
    {
        internal VoltX4(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        /// <summary>
        /// Initializes the description and default device ids for VoltProcess4 X logger
        /// </summary>
        protected override void InitializeName()
        {
            base.InitializeName();
            // Set after the base call, so the completed name becomes "Volt2000-4".
            TotalChannels = 4;
        }

        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources.VoltProcessX4;
        }
    }
}
