/*
 * String parameter with an empty description, tied to the WriteDeviceID command and set to update
 * WhileRunning.
 */
namespace VelleNix.Configuration
{
    internal class DeviceIDConfigParameter : StringParameterConfigParameter
    {
        internal DeviceIDConfigParameter(int location, int length) : base("", location, length)
        {
            this.AssociatedCommand = COMCommand.WriteDeviceID;
            this._UpdateOn = VelleNix.Configuration.UpdateOn.WhileRunning;
        }

        internal override ConfigurationParameter Clone()
        {
            // Copies location and length into a new instance, then loads it by passing
            // base.GetConfigClone to Update.
            DeviceIDConfigParameter uShort = new DeviceIDConfigParameter(base.Location, base.Length);
            uShort.Update(base.GetConfigClone());
            return uShort;
        }
    }
}
