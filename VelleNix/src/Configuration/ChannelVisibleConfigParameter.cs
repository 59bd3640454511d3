/*
 * Defines a configuration parameter with an empty description, tied to the WriteChannelVisible
 * command and set to update on Configuration.
 */
namespace VelleNix.Configuration
{
    internal class ChannelVisibleConfigParameter : GenericConfigParameter
    {
        internal ChannelVisibleConfigParameter(int location, int length) : base("", location, length)
        {
            this._UpdateOn = VelleNix.Configuration.UpdateOn.Configuration;
            this.AssociatedCommand = COMCommand.WriteChannelVisible;
        }

        internal override ConfigurationParameter Clone()
        {
            // Clone makes a new instance over the same location and length, then passes
            // base.GetConfigClone to its Update.
            ChannelVisibleConfigParameter uLong = new ChannelVisibleConfigParameter(base.Location, base.Length);
            uLong.Update(base.GetConfigClone());
            return uLong;
        }
    }
}
