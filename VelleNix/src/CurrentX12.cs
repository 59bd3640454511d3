namespace VelleNix
{
    /// <summary>
    /// A class that represents a 12-Channel Current Data Logger.
    /// </summary>
    class CurrentX12 : CurrentMultichannelXDevice
    {
        internal CurrentX12(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            base.InitializeName();
            // Set after the base call. Complete2000Name reads this value to produce "Cur-12" or
            // "Cur-12+D".
            TotalChannels = 12;
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.VoltProcessX12;
        }
    }
}
