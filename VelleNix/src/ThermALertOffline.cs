using System;
using VelleNix.Channels;
using VelleNix.Communications;
using VelleNix.Communications.USB;

namespace VelleNix
{
    internal class ThermALertOffline : MiWiDeviceOffline
    {
        internal ThermALertOffline(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(5, 0, 0))
        {
        }

        #region Methods (4) 

        // Protected Methods (3) 

        /// <summary>
        /// Initializes the device's name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "ThermALert";
            Description = "Temperature Logger";
        }

        /// <summary>
        /// Initializes the device's icon.
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.Therm_icon;
        }

        /// <summary>
        /// Defines the device's channel.
        /// </summary>
        protected override void DefineChannels()
        {
            Channel channel = new RealTempRTDChannel("Temperature");
            // The range is -20 to 80, narrower at the low end than the other temperature loggers.
            channel.SetSensorRange(-20, 80);
            // Assigned rather than added, because this is the only channel.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }

        // Internal Methods (1) 

        /// <summary>
        /// Determine if the device requires to get reset to write the settings to the device
        /// </summary>
        /// <param name="device">Item to write settings to</param>
        /// <returns>True, if the device resets or false if not</returns>
        internal override Boolean RequiresResetBeforeWriteSettings(Device device)
        {
            // Over a USB or USB HID stream the base class decides. Any other stream type always
            // needs a reset before settings are written.
            if ((Stream is USBStream) || (Stream is USBHIDStream))
            {
                return base.RequiresResetBeforeWriteSettings(device);
            }

            return true;
        }

        #endregion Methods 
    }
}
