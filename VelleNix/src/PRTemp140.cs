using VelleNix.Channels;
using VelleNix.Configuration;

namespace VelleNix
{
    /// <summary>
    /// Class for product TR4-025,029,TR4-030
    /// </summary>
    internal class PRTemp140 : PR140
    {
        /// <summary>
        /// Function sets the names for the device when created.
        /// </summary>
        protected override void InitializeName()
        {
            Name = f.A(-1943378826);
            Description = f.A(-1943378897);
            DefaultID = f.A(-1943378810);
        }

        /// <summary>
        /// Assigns the measurement channels.
        /// </summary>
        protected override void DefineChannels()
        {
            Channels.Channel tempChannel = new RealTempRTDChannel(f.A(-1943381312));
            tempChannel.SetSensorRange(-20, 140);
            ReadingByteLength = tempChannel.Length;
            MeasurementChannels.Add(tempChannel);

            // The full subtype is passed here without masking.
            Channels.Channel pressureChannel = new KellerPressure(ModelInformation.Subtype);
            ReadingByteLength += pressureChannel.Length;
            MeasurementChannels.Add(pressureChannel);

            // This runs after the temperature and pressure channels are added, so any raw channels
            // it adds come after them.
            CheckAddRawChannels();
        }

        /// <summary>
        /// Assigns the configuration parameters.
        /// </summary>
        protected override void LoadConfigParameters()
        {
            // Base parameters load first, so the linearisation entry at offset 156 is set on top
            // of them and replaces any existing entry.
            base.LoadConfigParameters();
            ConfigParameters[ConfigTypes.Linearisation] = new Pressure140LinearisationConfigParameter(156);
        }

        /// <summary>
        /// Return the temperature channel used for raw obtained by <b> GetBatteryVoltage </b>
        /// </summary>
        /// <returns> Temperature Channel </returns>
        protected override Channels.Channel GetRawTemperatureChannel() => new RealTempRTDChannel(f.A(-1943381312)) { IsDiagnostic = true };
    }
}
