using MTCommon.Extensions;

namespace VelleNix
{
    //-----------------------------------------------------------------------------
    /// <summary>
    /// Represents an RFC1000 RF Communicator.
    /// </summary>
    //-----------------------------------------------------------------------------
    class RFC1000 : MiWiDevice
    {
        internal RFC1000(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(3, 0, 0))
        {
        }

        protected override void InitializeName()
        {
            Name = "RFC1000";
        }

        protected override void InitializeIcon()
        {
            Icon = null; // RFC1000 doesn't have an associated image
        }

        internal override BootloaderBase Bootloader
        {
            get
            {
                // A new bootloader is built on every read of this property, and null is passed
                // where RFOTR2Offline passes its Stream.
                return new BootloaderRFC1000(null);
            }
        }

        /// <summary>
        /// Sets up the measurement channels for this model.
        /// </summary>
        protected override void DefineChannels()
        {
            // No channels are added, so ReadingByteLength is left as the base class leaves it.
            return;
        }
    }
}
