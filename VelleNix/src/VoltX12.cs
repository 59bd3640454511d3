namespace VelleNix
{
    /// <summary>
    /// VoltProcess12 X Logger
    /// </summary>
    internal class VoltX12 : VoltMultichannelXDevice
    {
        internal VoltX12(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        /// <summary>
        /// Initializes the description and default device ids for VoltProcess12 X logger
        /// </summary>
        protected override void InitializeName()
        {
            base.InitializeName();
            // Set after the base call, so the completed name becomes "Volt2000-12".
            TotalChannels = 12;
        }

        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources.VoltProcessX12;
        }
    }
}
