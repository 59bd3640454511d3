/*
 * String configuration parameter for channel names, written with the WriteChannelNames command and
 * marked to update while running, unlike channel enable, which updates with configuration.
 */
using h = VelleNix.Helpers.HardwareModel;

namespace VelleNix.Configuration
{
    internal class ChannelNamesConfigParameter : StringParameterConfigParameter
    {
        internal ChannelNamesConfigParameter(int location, int length) : base(h.CHANNEL_NAMES, location, length)
        {
            AssociatedCommand = COMCommand.WriteChannelNames;
            _UpdateOn = UpdateOn.WhileRunning;
        }

        internal override ConfigurationParameter Clone()
        {
            ChannelNamesConfigParameter newParameter = new ChannelNamesConfigParameter(Location, Length);
            // The constructor sets only location, length, command and update mode, so Update
            // brings over the current values.
            newParameter.Update(GetConfigClone());
            return newParameter;
        }
    }
}
