namespace VelleNix
{
    using VelleNix.Properties;
    using VelleNix.Configuration;
    using VelleNix.Channels;
   
    /// <summary>
    /// Represents the logic for a TCTemp2000.
    /// </summary>
    class TCTemp2000 : Device_2000Series
    {
        internal TCTemp2000(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(3, 0, 1))
        {
        }

        /// <summary>
        /// Initializes the <see cref="Device.Name"/> and <see cref="Device.Description" /> properties for the device.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "TC-Temp #2000";
            Description = "Temperature, 1-Channel, Thermocouple Datalogger";
            DefaultID = "TCTemp-2000";
        }

        /// <summary>
        /// Defines the device's specific <see cref="Channel"/>s.
        /// </summary>
        protected override void DefineChannels()
        {
            CalCalc calCalc = new CalCalcTwoPoint();

            // Uses a fixed 0x7 rather than bits from the model subtype.
            Channel channel = new DallasTemperatureChannel(0x7, Endianness.LittleEndian, calCalc, true, nameof(VelleNix.Properties.Resources.Ambient));
            channel.SetSensorRange(-20, 60);

            // Reset, then the thermocouple length is added, so ReadingByteLength covers both
            // channels.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
            channel = new Type4ThermocoupleChannel(null, "T"); //Support for inversed, so we aren't passing in inverse value
            channel.FCalculation = true;

            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

        /// <summary>
        /// Decodes the status bytes of a reading.
        /// </summary>
        /// <param name="readingBytes">The bytes that make up the reading.</param>
        /// <param name="index">Starting index of the status mask.</param>
        /// <param name="location">If applicable for the specific device, the current location of the reading.</param>
        /// <returns>The decoded status of the reading.</returns>
        protected override Device.ReadingStatus DecodeStatusBytes(byte[] readingBytes, int index, int location)
        {
            // Status bytes are never read, so every reading from this device reports OK whatever
            // its content.
            return Device.ReadingStatus.OK;
        }
    }
}
