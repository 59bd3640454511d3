/*
 * Device model derived from State101 that switches the real-time clock feature to synchronous
 * reading, sets a 1024 minimum packet size, and supplies its own name and icon.
 */
using VelleNix.ChecksumUtility;
using VelleNix.Extensions;
using VelleNix.Logging;
using System.Drawing;

namespace VelleNix
{
    internal class State110 : State101
    {
        internal State110(ModelInformation info)
                     : base(info)
        {
            Features.RealTimeClockType = VelleNix.Configuration.RealTimeClockType.ReadingSynchronous;
            MinPacketSize = 1024;
        }

        #region Device Initialization

        protected override void InitializeName()
        {
            // The base runs first so that the fixed name below overrides whatever it sets.
            base.InitializeName();

            Name = "Temp100";
        }

        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources._110;
        }
        #endregion Device Initialization
    }
}
