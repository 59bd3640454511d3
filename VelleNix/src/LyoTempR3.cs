using VelleNix.Channels;
using VelleNix.Definitions;

namespace VelleNix
{
    /// <summary>
    /// A specialization of the CryoTempR3 device with a single lyophilizer thermistor channel.
    /// </summary>
    internal class LyoTempR3 : CryoTempR3
    {
        internal LyoTempR3(ModelInformation modelInformation)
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
            // Same shape as LyoTemp, but little-endian with 65535, so the two models are not
            // interchangeable.
            Channel measurementChannel = new LyoThermistorTemperatureChannel(new CalCalcTwoPoint(), 65535, Endianness.LittleEndian);
            // With only one channel, its length is the whole reading length.
            ReadingByteLength = measurementChannel.Length;
            MeasurementChannels.Add(measurementChannel);
        }
        #endregion
    }
}
