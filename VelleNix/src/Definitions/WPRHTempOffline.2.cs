/*
 * Offline counterpart of WPRHTemp that shares its name and description constants and adds a
 * pressure channel after the inherited ones.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions
{
    /// <summary>
    /// Pressure/RH/Temperature 
    /// </summary>
    internal class WPRHTempOffline : WRHTempOffline
    {
        /// <summary>
        /// Class Specific Definition
        /// </summary>
        protected override void InitializeName()
        {
            // Because these reuse the WPRHTemp constants, changing them renames both classes at
            // once.
            Name = WPRHTemp.NAME;
            Description = WPRHTemp.DESCRIPTION;
        }

        protected override void DefineChannels()
        {
            // This runs before the += because WTempOffline assigns ReadingByteLength rather than
            // adding to it.
            base.DefineChannels();

            var pressureChannel = new STPressureChannel();
            ReadingByteLength += pressureChannel.Length;
            MeasurementChannels.Add(pressureChannel);
        }
    }
}
