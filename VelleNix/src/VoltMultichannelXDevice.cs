namespace VelleNix
{
    /// <summary>
    /// Volt2000 Logger
    /// Volt2000-16
    /// Volt2000-12
    /// Volt2000-8
    /// Volt2000-4
    /// Volt2000-1
    /// </summary>
    internal abstract class VoltMultichannelXDevice : QuadVolt2000
    {
        internal VoltMultichannelXDevice(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Methods
        /// <summary>
        /// Initializes the description and default device ids for Volt2000 logger
        /// </summary>
        protected override void InitializeName()
        {
            // Name and DefaultID start out equal; Complete2000Name later extends only Name.
            Name = DefaultID = "Volt2000";
        }

        /// <summary>
        /// Appends appropriate channel number to Volt2000 name
        /// </summary>
        protected override void Complete2000Name()
        {
            // TotalChannels must be set before this runs; for example, 8 channels with a display
            // give "Volt2000-8+".
            Name += "-" + TotalChannels;
            if (Features.HasDisplay)
            {
                Name += "+";
                Description = "Volt Data Logger plus";
            }
            else
            {
                Description = "Volt Data Logger";
            }
        }
        #endregion
    }
}
