using VelleNix.Channels;

namespace VelleNix
{
    /// <summary>
    /// EVVIRIO RH logger: temperature and humidity
    /// </summary>
    internal class EVVIRIORH : EVVIRIO
    {
        internal EVVIRIORH(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        /// <summary>
        /// Sets the names and descriptions for EVVIRIO RH
        /// </summary>
        protected override void InitializeName()
        {
            Name = "EVVIRIO-4 RH";
            Description = "EVVIRIO-4 Temperature and Humidity Data Logger";
            DefaultID = "EVVIRIO-4 RH";
        }

        protected override void DefineChannels()
        {
            // The base adds the temperature channel first, so humidity becomes channel 1 and its
            // length is added to the reading length.
            base.DefineChannels();
            Channels.Channel humidityChannel = new SensirionHumidityChannel();

            humidityChannel.SetSensorRange(0, 90);
            ReadingByteLength += humidityChannel.Length;
            MeasurementChannels.Add(humidityChannel);
        }
    }
}
