namespace VelleNix
{
    /// <summary>
    /// A class that represents an 8-Channel Current Data Logger.
    /// </summary>
    class CurrentX8 : CurrentMultichannelXDevice
    {
        internal CurrentX8(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            base.InitializeName();
            // Set after the base call. Complete2000Name reads this value to produce "Cur-8" or
            // "Cur-8+D".
            TotalChannels = 8;
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.VoltProcessX8;
        }
    }
}
