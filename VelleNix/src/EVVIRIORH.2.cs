/*
 * Extends the single-temperature model with a humidity channel and keeps its constructor, reading
 * rates and alarm defaults, so only the name and the channel list change.
 */
using VelleNix.Channels;

namespace VelleNix
{
    internal class EVVIRIORH : EVVIRIO
    {
        internal EVVIRIORH(ModelInformation model) : base(model)
        {
        }

        protected override void InitializeName()
        {
            Name = "Clik TerinoX EVVIRIORH";
            Description = "High Density Humidity (100%) Waste Autoclave and Temterature Monitor";
            DefaultID = "300NPC";
        }

        protected override void DefineChannels()
        {
            // Runs first so temperature stays at index 0, where the inherited alarm defaults look,
            // and so ReadingByteLength is already set before the humidity length is added to it.
            base.DefineChannels();

            Channel Humidity = new SensirionHumidityChannel();
            Humidity.SetSensorRange(0, 90);
            ReadingByteLength += Humidity.Length;
            MeasurementChannels.Add(Humidity);
        }
    }
}
