/*
 * Models a Device_1000R module that has a name but no icon and no measurement channels, and uses a
 * LoRa bootloader.
 */
using VelleNix.Channels;
using VelleNix.Definitions;

namespace VelleNix
{
    internal class LoRaModule : Device_1000R
    {
        /// <summary>
        /// Hands the base the model information plus a revisions record of 4, 0, 0.
        /// </summary>
        internal LoRaModule(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(4, 0, 0))
        {
        }

        protected override void InitializeName()
        {
            Name = f.A(-1943397505);
        }

        protected override void InitializeIcon()
        {
            Icon = null;
        }

        #region Abstract Properties

        internal override BootloaderBase Bootloader
        {
            // Each read of this property returns a new instance built with null.
            get { return new BootloaderLoRa(null); }
        }

        #endregion

        #region Protected Methods

        protected override void DefineChannels()
        {
        }

        #endregion
    }
}
