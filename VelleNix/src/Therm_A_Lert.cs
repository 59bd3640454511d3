#region Using Directives
using VelleNix.Channels;
using VelleNix.Properties;
#endregion
namespace VelleNix
{
    /// <summary>
    /// Defines the <see cref="Therm_A_Lert" />
    /// Therm-A-Lert 900 MHz Temperature logger
    /// </summary>
    internal class Therm_A_Lert : MiWiDevice
    {
        internal Therm_A_Lert(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(5, 0, 0))
        {
        }

        #region Methods

        protected override void InitializeName()
        {
            Name = "THERM_A_LERT";
            Description = "Therm-A-Lert® 900 MHz Temperature Logger User Guide";
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.Therm_icon;
        }

        /// <summary>
        /// Defines the channel associated with this device.
        /// </summary>
        protected override void DefineChannels()
        {
            // This channel is index 0; derived humidity devices append after it and rely on that
            // order.
            Channel tempC = new RealTempRTDChannel("TEMPERATURE_CHANNEL");
            tempC.SetSensorRange(-20.0, 80.0);

            // Assigned rather than added, so this sets the starting reading size that subclasses
            // then extend.
            ReadingByteLength = tempC.Length; // Calculate the size of the ReadingBytes
            MeasurementChannels.Add(tempC);
        }

        /// <summary>
        /// Determine if the device requires reset befor writing new settings to the device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>If device needs reset before setting, return true.</returns>
        internal override bool RequiresResetBeforeWriteSettings(Device device)
        {
            // This device always resets before new settings are written, whatever the stream.
            return true;
        }

        #endregion
    }
}
