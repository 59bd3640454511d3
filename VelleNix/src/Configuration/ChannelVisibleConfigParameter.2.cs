/*
 * Defines the "Show Channel" parameter, updated on configuration and written with
 * WriteChannelVisible; Clone rebuilds it from Location and Length.
 */
using System.Diagnostics.CodeAnalysis;
using VelleNix.Devices;

namespace VelleNix.Configuration
{
    internal class ChannelVisibleConfigParameter : GenericConfigParameter
    {
        internal ChannelVisibleConfigParameter(int location, int length) : base(/* channel visible */"Show Channel", location, length)
        {
            _UpdateOn = UpdateOn.Configuration;
            AssociatedCommand = COMCommand.WriteChannelVisible;
        }

        internal override ConfigurationParameter Clone()
        {
            var clone = new ChannelVisibleConfigParameter(Location, Length);
            // After construction sets location and length, the source's GetConfigClone() result is
            // passed to the new instance's Update.
            clone.Update(GetConfigClone());
            return clone;
        }
    }
}
