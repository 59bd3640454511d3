namespace VelleNix
{
    /// <summary>
    /// VoltProcess8 X Logger
    /// </summary>
    internal class VoltX8 : VoltMultichannelXDevice
    {
        internal VoltX8(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        /// <summary>
        /// Initializes the description and default device ids for VoltProcess8 X logger
        /// </summary>
        protected override void InitializeName()
        {
            base.InitializeName();
            // Set after the base call, so the completed name becomes "Volt2000-8".
            TotalChannels = 8;
        }

        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources.VoltProcessX8;
        }
    }
}
