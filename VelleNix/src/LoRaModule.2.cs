namespace VelleNix
{
    /// <summary>
    /// Low power, long-range transceiver device.
    /// </summary>
    /// <seealso cref="Device_1000R" />
    internal class LoRaModule : Device_1000R
    {
        #region Abstract methods overrides

        protected override void InitializeName() => Name = "LoRaModule";

        /// <summary>
        /// No icon resource is given for this device, so the icon is left null.
        /// </summary>
        protected override void InitializeIcon() => Icon = null;
        #endregion

        #region Hide inherited members

        /// <summary>
        /// A new bootloader object is made on each read rather than one shared instance.
        /// </summary>
        internal override Bootloader Bootloader => new BootloaderLoRa();

        #endregion

        /// <summary>
        /// Left empty so the device gets no measurement channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // this device has no channels
        }
    }
}
