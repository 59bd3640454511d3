namespace VelleNix
{
    /// <summary>
    /// Defines the ShockR3 family of devices.
    /// </summary>
    internal class UltraShockR3 : ShockR3SeriesDevice
    {
        /// <summary>
        /// Constructs a new ShockR3 object.
        /// </summary>
        /// <param name="modelInformation">The device information.</param>
        public UltraShockR3(ModelInformation modelInformation) : base(modelInformation)
        {
            // DefaultID and Name use the same string.
            DefaultID = "MODEL_ID";
        }

        /// <summary>
        /// Determines the name of the device.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "MODEL_ID";

            Description = "MODEL_DESCRIPTION";
        }

        /// <summary>
        /// Defines the measurement channels for this device. Called by AppPlugin.
        /// </summary>
        protected override void DefineChannels()
        {
            // Set up calibration items.
            CalCalcTwoPoint twoPoint = new CalCalcTwoPoint();

            // Set up temperature channel
            Channels.Channel temperatureChannel = new Channels.HDC2080TemperatureChannel();
            // Every channel here is marked as optional, so the user may turn off any one of them.
            temperatureChannel.CanBeDisabled = true;
            // Channels are added in the order temperature, humidity, pressure. Any code that
            // indexes MeasurementChannels by position depends on this order.
            MeasurementChannels.Add(temperatureChannel);

            // Set up humidity channel
            Channels.Channel humidityChannel = new Channels.HDC2080HumidityChannel();
            humidityChannel.CanBeDisabled = true;
            MeasurementChannels.Add(humidityChannel);

            // Set up pressure channel
            Channels.Channel pressureChannel = new Channels.MS5607PressureChannel();
            pressureChannel.CanBeDisabled = true;
            MeasurementChannels.Add(pressureChannel);

            // Called last, so any channels the base class adds come after these three.
            base.DefineChannels();
        }
    }
}
