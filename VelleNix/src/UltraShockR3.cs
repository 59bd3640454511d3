using VelleNix.Channels;

namespace VelleNix
{
    /// <summary>
    /// Represents the UltraShockR3 RTC device type.
    /// </summary>
    internal class UltraShockR3 : ShockR3SeriesDevice
    {
        /// <summary>
        /// Constructors the object of the ShockR3 Type.
        /// </summary>
        public UltraShockR3(ModelInformation minfo)
            : base(minfo)
        {
            // Matches the Name set in InitializeName.
            DefaultID = "U16-007";
        }

        protected override void InitializeName()
        {
            Name = "U16-007";
            Description = "UltraShock™ RTC Data Logger BLE";
        }

        /// <summary>
        /// Adds the specific <see cref="Channel"/> objects to the device.
        /// </summary>
        protected override void DefineChannels()
        {
            CalCalcTwoPoint humidityCal = new CalCalcTwoPoint();

            // Define the Temperature channel
            Channel temperatureChannel = new HDC2080TemperatureChannel();
            // Each sensor channel is marked so that it can be disabled on its own.
            temperatureChannel.CanBeDisabled = true;
            MeasurementChannels.Add(temperatureChannel);

            // Define the Humidity channel
            Channel humidityChannel = new HDC2080HumidityChannel();

            humidityChannel.CanBeDisabled = true;
            MeasurementChannels.Add(humidityChannel);

            // Define the Pressure channel
            Channel pressureChannel = new MS5607PressureChannel();
            pressureChannel.CanBeDisabled = true;
            MeasurementChannels.Add(pressureChannel);

            // Runs after the additions, so temperature, humidity and pressure come first in
            // MeasurementChannels, ahead of any channels the base adds.
            base.DefineChannels();
        }
    }
}
