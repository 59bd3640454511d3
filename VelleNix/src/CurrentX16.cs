namespace VelleNix
{
    /// <summary>
    /// A class that represents a 16-Channel Current Data Logger.
    /// </summary>
    class CurrentX16 : CurrentMultichannelXDevice
    {
        internal CurrentX16(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            base.InitializeName();
            // Set after the base call. Complete2000Name reads this value to produce "Cur-16" or
            // "Cur-16+D".
            TotalChannels = 16;
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.VoltProcessX16;
        }
    }
}
