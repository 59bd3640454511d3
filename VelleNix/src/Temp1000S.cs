using System.Drawing;
using VelleNix.Channels;

namespace VelleNix
{
    /// <summary>
    /// Inherits Temp1000P's channel type, calibration, defaults and description.
    /// </summary>
    internal class Temp1000S : Temp1000P
    {
        #region Methods (3) 

        // Protected Methods (3) 

        /// <summary>
        /// Initializes the device's name.
        /// </summary>
        protected override void InitializeName()
        {
            // The base call keeps Temp1000P's description and default ID; only the name is
            // replaced.
            base.InitializeName();
            Name = "Temp1000S";
        }

        /// <summary>
        /// Initializes the device's icon.
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.Temp1000S;
        }

        /// <summary>
        /// Defines the device's channel.
        /// </summary>
        protected override void DefineChannels()
        {
            base.DefineChannels();
            // Set after the base call, so this range is the one that stays.
            MeasurementChannels[0].SetSensorRange(-40, 150);
        }

        #endregion Methods 
    }
}
