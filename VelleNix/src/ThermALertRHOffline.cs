#region Using Directives
using VelleNix.Channels;
using VelleNix.Communications;
using VelleNix.Communications.USB;
using VelleNix.Configuration;
using VelleNix.Properties;
#endregion
namespace VelleNix
{
    /// <summary>
    /// Defines the <see cref="ThermALertRHOffline" />
    /// Therm-A-Lert RH Data Logger
    /// </summary>
    internal class ThermALertRHOffline : ThermALertOffline
    {
        internal ThermALertRHOffline(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Methods

        /// <summary>
        /// Intializes the device-specific name and description.
        /// </summary>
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
            // The base temperature channel must be defined first so the humidity channel lands at
            // index 1 and its bytes follow the temperature bytes in each reading.
            base.DefineChannels();

            Channel rhC = new RHTemp2000SensirionHumidityChannel();
            rhC.SetSensorRange(0, 95.0);
            // Added to, not assigned, because the base call already set the length for the
            // temperature channel.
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
            // Over USB or USB HID the base rule decides; every other stream always resets before
            // settings are written.
            if (Stream is USBStream || Stream is USBHIDStream)
                return base.RequiresResetBeforeWriteSettings(device);

            return true;
        }

        #endregion
    }
}
