/*
 * Defines the HiTemp140TC thermocouple device. It inherits all behaviour from HiTemp140M12R2TC and
 * replaces only the name, description and icon.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Definitions.Series1000;
using VelleNix.Properties;

namespace VelleNix.Definitions.Series1000
{
    ///<inheritdoc/>
    internal class HiTemp140TC : HiTemp140M12R2TC
    {
        ///<inheritdoc/>
        protected override void InitializeName()
        {
            Name = "HiTemp140TC";
            Description = "Accurate thermocouple sensor";
        }
        ///<inheritdoc/>
        protected override void InitializeIcon()
        {
            Icon = Resources.HiTemp140_TC;
        }
    }
}
