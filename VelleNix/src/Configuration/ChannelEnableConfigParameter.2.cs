/*
 * Generic configuration parameter for the channel-enable setting, tied to the WriteChannelEnable
 * command and to configuration-time updates; Clone rebuilds it from location and length.
 */
namespace VelleNix.Configuration
{
    internal class ChannelEnableConfigParameter : GenericConfigParameter
    {
        internal ChannelEnableConfigParameter(int location, int length) : base(Helpers.HardwareModel.CHANNEL_ENABLE, location, length)
        {
            // Clone goes through this constructor, so the command and update mode are set again on
            // each copy rather than copied.
            AssociatedCommand = COMCommand.WriteChannelEnable;
            _UpdateOn = UpdateOn.Configuration;
        }

        internal override ConfigurationParameter Clone()
        {
            ChannelEnableConfigParameter newParameter = new ChannelEnableConfigParameter(Location, Length);
            newParameter.Update(GetConfigClone());
            return newParameter;
        }
    }
}
