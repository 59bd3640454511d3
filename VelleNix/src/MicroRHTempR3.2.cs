/*
 * Extends the 1000-series temperature device with a second channel from a combined temperature and
 * humidity sensor. The inherited temperature channel is narrowed to 0..60, and the new channel is
 * appended after it so that readings hold both. The power status parameter is replaced with a
 * device-specific one, and compatibility depends on the model alone.
 */
using System.Linq;
using VelleNix.Configuration;

namespace VelleNix
{
    /// <summary>
    /// Humidity and temperature device object
    /// </summary>
    internal partial class MicroRHTempR3 : MicroTempR4
    {
        protected override void InitializeName()
        {
            Name = "%-2\r?L\\e\n\\N\\e\\t\\`\\[\u0002_\u0001\f[\\z\\`\u001a^[\u0001\\u^[\u0001`\u0002X\\\\^\u001b\u0017KZZ[^[\\";
            Description = "%-2\r?L\\e\n\\N\\e\\t\\`\\\u001a^[\u0001]\\[\u0002_\u0001\f[\\z\\`\u001a^[\u0001\\u^[\u0001`\u0002X\\\\^\u001b Y[XZZ[^[\\";
            DefaultID = "%\\0\f\u0016_]]Y\\]]U[X[]U\u000b+ V0*";
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.MicroRHTemp;
        }

        protected override void DefineChannels()
        {
            base.DefineChannels();
            MeasurementChannels[0].SetSensorRange(0, 60);
            var bTempHumidity = new Channels.BTempHumidityChannel();
            // The base has already counted the temperature channel's bytes, so this adds the new
            // channel's length on top of them.
            ReadingByteLength += bTempHumidity.Length;
            MeasurementChannels.Add(bTempHumidity);
        }

        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();
            // Assigning by key replaces any PowerStatus parameter that the base
            // LoadConfigParameters stored.
            ConfigParameters[ConfigTypes.PowerStatus] = new MicroRHTempR3PowerStatusConfigParameter(8);
        }
        public override bool IsCompatibleWithDevice(Device device)
        {
            // This drops the base's check that the revision parity matches, so only the model has
            // to match.
            return CompatibleModels.Contains(device.ModelInformation.Model);
        }
    }
}
