namespace VelleNix
{
    /// <summary>
    /// Class for product PRHTemp110
    /// </summary>
    internal class PRHTemp110 : PRHTemp101
    {
        /// <summary>
        /// Constructor for PRHTemp110
        /// </summary>
        /// <param name="modelInfo">Model Information</param>
        internal PRHTemp110(ModelInformation modelInfo)
            : base(modelInfo)
        {
            // These are set after the base constructor runs, so they take precedence over anything
            // it set.
            Features.HasWraparound = true;
            MinPacketSize = 1024;
        }

        /// <summary>
        /// Function sets the names for the device when created.
        /// </summary>
        protected override void InitializeName()
        {
            // The base call sets all three names. Name and DefaultID are then replaced, so only
            // the inherited Description remains.
            base.InitializeName();
            Name = f.A(-1943388427);
            DefaultID = f.A(-1943388442);
        }

        /// <summary>
        /// Function initializes the icon.
        /// </summary>
        protected override void InitializeIcon() => Icon = Properties.Resources._110;
    }
}
