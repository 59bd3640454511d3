namespace VelleNix
{
    /// <summary>
    /// Class that represents: PR2000
    /// </summary>
    internal class PR2000 : Device_2000Series
    {
        /// <summary>
        /// Function sets the names for the device when created.
        /// </summary>
        protected override void InitializeName()
        {
            // Name, Description and DefaultID are all set here without calling the base method, so
            // none of the inherited names carry over.
            Name = f.A(-1943388487);
            Description = f.A(-1943388476);
            DefaultID = f.A(-1943378882);
        }

        /// <summary>
        /// Generates the full name for this type of device.
        /// </summary>
        /// <returns>this device's full name.</returns>
        protected override string GenerateFullName() => string.Format(f.A(-1943381391), Name, MeasurementChannels[0].SensorRange.Maximum, MeasurementChannels[0].SensorUnit.Label);

        /// <summary>
        /// Function initializes the icon.
        /// </summary>
        protected override void InitializeIcon() => Icon = Properties.Resources.PR2000;

        /// <summary>
        /// Assigns the measurement channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // Only the low byte of the model subtype goes to the pressure channel. For example,
            // subtype 0x1234 passes 0x34.
            Channels.Channel pressureChannel = new VelleNix.Channels.PR2000Type4PressureChannel(ModelInformation.Subtype & 0xFF);
            // The reading length grows by this channel's byte count, so one reading spans every
            // channel added so far.
            ReadingByteLength += pressureChannel.Length;
            MeasurementChannels.Add(pressureChannel);
        }

        /// <summary>
        /// Decodes the status bytes. This function is to be overridden by classes that can
        /// give specific status information.
        /// </summary>
        /// <param name="bytes">reading bytes from device</param>
        /// <param name="startIndex">index into bytes representing the beginning of the set of status bytes</param>
        /// <param name="packetIndex">index within device's transmission packet. For instance, 0 if this device
        /// starts a packet, or 6 if it follows a 2 byte temp and a 4-byte pressure.</param>
        /// <returns>Error code</returns>
        protected override ReadingStatus DecodeStatusBytes(byte[] bytes, int startIndex, int packetIndex) => ReadingStatus.OK;
    }
}
