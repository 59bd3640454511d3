using VelleNix.Channels;

namespace VelleNix
{
    /// <summary>
    /// A specialization of the CryoTemp device with a single lyophilizer thermistor channel.
    /// </summary>
    internal class LyoTemp : CryoTemp
    {
        internal LyoTemp(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Abstract Method Overrides

        /// <summary>Initializes the name of the device.</summary>
        protected override void InitializeName()
        {
            Name = "LyoTemp";
            Description = "LyoTemp Lyophilizer Microbiology Temperature Logger";
            DefaultID = "LTM";
        }

        /// <summary>Defines the channels of the device.</summary>
        protected override void DefineChannels()
        {
            // This model reads big-endian and uses 65534, which differs from the R3 model's
            // values.
            Channel measurementChannel = new LyoThermistorTemperatureChannel(new CalCalcTwoPoint(), 65534, Endianness.BigEndian);
            // The length of each reading follows the single channel, so it must be set from that
            // channel.
            ReadingByteLength = measurementChannel.Length;
            MeasurementChannels.Add(measurementChannel);
        }
        #endregion
    }
}
