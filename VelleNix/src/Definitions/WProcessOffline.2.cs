/*
 * Offline single-channel process device with engineering units switched on. Its full name is built
 * from the channel's range maximum and unit label.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions
{
    /// <summary>
    /// Process
    /// </summary>
    internal class WProcessOffline : BoardWMiWiDeviceOffline
    {

        #region Definition

        /// <summary>
        /// Class Specific Definition
        /// </summary>
        protected override void InitializeName()
        {
            Name = "Process2000A-4-20";
            Description = "Process2000A-4-20Desc";
        }

        protected override string GenerateFullName()
        {
            // The format keeps up to four decimals and drops trailing zeros, so a maximum of 20
            // gives "Process2000A-4-20 20V" followed by the unit label. The V is fixed text.
            return string.Format("{0} {1:0.####}V {2}", Name, MeasurementChannels[0].SensorRange.Maximum, MeasurementChannels[0].SensorUnit.Label);
        }

        protected override void InitializeEngineeringUnitsFeature()
        {
            Features.HasEngineeringUnits = true;
        }

        protected override void DefineChannels()
        {
            var processChannel = new EnhancedProcessChannel((int)ModelInformation.Subtype);
            // This copies the flag's value at this moment; nothing here passes later changes to
            // Features on to the channel.
            processChannel.HasEngineeringUnits = Features.HasEngineeringUnits;
            ReadingByteLength = processChannel.Length;
            MeasurementChannels.Add(processChannel);
        }

        #endregion
    }
}
