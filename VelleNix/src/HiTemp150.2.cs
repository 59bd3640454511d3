namespace VelleNix
{
    /// <summary>
    /// The HiTemp150 is a special case of the Temp1000 family of products designed to support
    /// an extended temperature range. <see cref="Temp1000S"/> is a broader look at the general Temp1000 family.
    /// </summary>
    internal class HiTemp150 : Temp1000S
    {
        internal HiTemp150(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        /// <summary>Loads supported logging rates.</summary>
        protected override void IntializeSupportedReadingRates() => LoadReadingRates(0);
        /// <summary>Intializes the name of the device.</summary>
        protected override void InitializeName()
        {
            // The base call runs first so anything else it sets stays in place; only the name is
            // then replaced with this model's own.
            base.InitializeName();
            Name = "HiTemp150";
        }

        /// <summary>Initializes the device icon.</summary>
        protected override void InitializeIcon() => Icon = Properties.Resources.HiTemp150;
    }
}
