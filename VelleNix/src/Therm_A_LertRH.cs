#region Using Directives
using VelleNix.Channels;
using VelleNix.Properties;
#endregion
namespace VelleNix
{
    /// <summary>
    /// Defines the <see cref="Therm_A_LertRH" />
    /// Therm-A-Lert 900 MHz Temperature/Humidity logger
    /// </summary>
    internal class Therm_A_LertRH : Therm_A_Lert
    {
        internal Therm_A_LertRH(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Methods

        protected override void InitializeName()
        {
            Name = "THERM_A_LERT_RH";
            Description = "Therm-A-Lert® 900 MHz Temperature/Humidity Logger User Guide";
        }

        /// <summary>
        /// Defines the channel associated with this device.
        /// </summary>
        protected override void DefineChannels()
        {
            // Calling the base first keeps temperature at index 0 and humidity at index 1.
            base.DefineChannels();
            Channel rhC = new RHTemp2000SensirionHumidityChannel();
            rhC.SetSensorRange(0, 95.0);
            // Extends the reading size set by the base; assigning here would drop the temperature
            // bytes.
            ReadingByteLength += rhC.Length;
            MeasurementChannels.Add(rhC);
        }

        /// <summary>
        /// Determine if the device requires reset befor writing new settings to the device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>If device needs reset before setting, return true.</returns>
        internal override bool RequiresResetBeforeWriteSettings(Device device)
        {
            // Always resets before writing settings, matching the base device.
            return true;
        }

        #endregion
    }
}
