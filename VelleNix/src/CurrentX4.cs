namespace VelleNix
{
    /// <summary>
    /// A class that represents a 4-Channel Current Data Logger.
    /// </summary>
    class CurrentX4 : CurrentMultichannelXDevice
    {
        internal CurrentX4(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            base.InitializeName();
            // Set after the base call. Complete2000Name reads this value to produce "Cur-4" or
            // "Cur-4+D".
            TotalChannels = 4;
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.VoltProcessX4;
        }
    }
}
