namespace VelleNix
{
    /// <summary>
    /// VoltProcess16 X Logger
    /// </summary>
    internal class VoltX16 : VoltMultichannelXDevice
    {
        internal VoltX16(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        /// <summary>
        /// Initializes the description and default device ids for VoltProcess16 X logger
        /// </summary>
        protected override void InitializeName()
        {
            base.InitializeName();
            // Set after the base call, so the completed name becomes "Volt2000-16".
            TotalChannels = 16;
        }

        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources.VoltProcessX16;
        }
    }
}
