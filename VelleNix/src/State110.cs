/*
 * Device model that keeps State101 behaviour but reads its real-time clock synchronously, requires
 * 1024-byte minimum packets, and shows the 110 name and icon.
 */
namespace VelleNix
{
    internal class State110 : State101
    {
        internal State110(ModelInformation modelInfo) : base(modelInfo)
        {
            Features.RealTimeClockType = VelleNix.Configuration.RealTimeClockType.ReadingSynchronous;
            MinPacketSize = 1024;
        }

        protected override void InitializeName()
        {
            // Name is assigned after the base call so it replaces whatever name the base set.
            base.InitializeName();
			Name = "110";
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources._110;
        }
    }
}
