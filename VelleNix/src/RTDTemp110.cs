/*
 * Varies the RTDTemp101 model by turning on wraparound and raising the minimum packet size to
 * 1024. It replaces only the name and the icon.
 */
using VelleNix.Properties;

namespace VelleNix
{
    internal class RTDTemp110 : RTDTemp101
    {
        internal RTDTemp110(ModelInformation modelInformation) : base(modelInformation)
        {
            Features.HasWraparound = true;
            MinPacketSize = 1024;
        }

        protected override void InitializeName()
        {
            base.InitializeName();
            Name = "RTD-Temp110";
        }

        protected override void InitializeIcon()
        {
            Icon = Resources._110;
        }
    }
}
