/*
 * TC110 variant with its own name and icon and a smaller minimum packet size.
 */
using VelleNix.Channels;

namespace VelleNix
{
    internal class TCTemp1000 : TC110
    {
        internal TCTemp1000(ModelInformation info)
                   : base(info)
        {
            // This overrides the 1024 set in the TC110 constructor, which runs first.
            MinPacketSize = 0x100;
        }

        #region Device Initialization

        protected override void InitializeName()
        {
            base.InitializeName();

            Name = "TempTemp1000";
        }

        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources.TCTemp1000;
        }
        #endregion
    }
}
