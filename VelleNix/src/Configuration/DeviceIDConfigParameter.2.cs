/*
 * Defines the Device ID string parameter, which passes BitConstants.DeviceId to its base, is
 * written with WriteDeviceID and is updated while running.
 */
using System.Diagnostics.CodeAnalysis;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Represents readable/writeable Device ID parameter and its configuration scope.
    /// </summary>
    internal class DeviceIDConfigParameter : StringParameterConfigParameter
    {
        internal DeviceIDConfigParameter(int location, int length) : base(BitConstants.DeviceId, location, length)
        {
            AssociatedCommand = COMCommand.WriteDeviceID;
            _UpdateOn = UpdateOn.WhileRunning;
        }

        internal override ConfigurationParameter Clone()
        {
            var location = Location;
            var dt = new DeviceIDConfigParameter(location, Length);
            // The copy starts from the same Location and Length, then takes the source's
            // GetConfigClone() result through Update.
            dt.Update(GetConfigClone());
            return dt;
        }
    }
}
