/*
 * Adds a humidity channel with sensor range 0 to 95 after TransiTempII's temperature channel and
 * renames the model. Rates, alarm defaults and packet size are inherited from TransiTempII.
 */
using VelleNix.Channels;
using VelleNix.Communications;
using MTCommon.Extensions;

namespace VelleNix
{
    /// <summary>
    /// TransiTemp II.
    /// </summary>
    internal class TransiTempIIRH : TransiTempII
    {
        internal TransiTempIIRH(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        /// <summary>
        /// Initializes the device name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "Transi" + y + "RH";
            Description = "Transi" + y + " Temperature and Humidity " + ButtonLogger;
            DefaultID = "Generic Transi" + y + "RH";
        }

        /// <summary>
        /// Creates the device's channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // This runs first so that temperature stays at channel 0 and ReadingByteLength already
            // holds its length when the humidity length is added.
            base.DefineChannels();

            var channel = new SensirionHumidityChannel();
            channel.SetSensorRange(0, 95);
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
}
