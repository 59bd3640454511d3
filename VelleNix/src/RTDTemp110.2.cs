/*
 * An RTDTemp101 variant that turns on wraparound and sets a minimum packet size of 1024. It keeps
 * the base naming, then overrides the name and the icon.
 */
#pragma warning disable 1591
using VelleNix.Properties;

namespace VelleNix
{
    internal class RTDTemp110 : RTDTemp101
    {
        internal RTDTemp110(ModelInformation model)
            : base(model)
        {
            Features.HasWraparound = true;
            MinPacketSize = 1024;
        }

        protected override void InitializeName()
        {
            base.InitializeName();
            Name = "RTDTemp110";
        }

        protected override void InitializeIcon()
        {
            Icon = Resources._110;
        }
    }
}
