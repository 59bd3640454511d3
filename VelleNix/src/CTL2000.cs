using VelleNix.Properties;

namespace VelleNix
{
    /// <summary>
    /// CTL2000: an OctTemp2000 whose subtype marks it as a CTL2000 (no source of its own in the
    /// tree; written from OctTemp2000 and the CTL2000 icon).
    /// </summary>
    internal class CTL2000 : OctTemp2000
    {
        internal CTL2000(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            base.InitializeName();

            Name = "CTL2000";
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.CTL2000_icon;
        }
    }
}
