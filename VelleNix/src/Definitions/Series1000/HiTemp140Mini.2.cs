/*
 * Defines the Mini variant of the HiTemp140R2 device. It keeps the parent's channel layout, but
 * its name, description and icon are fixed rather than chosen by revision. It also enables trigger
 * settings and stores a Mini-specific power-status parameter.
 */
using VelleNix.Configuration;
using VelleNix.Channels;
using System.Drawing;
using VelleNix.Properties;
using VelleNix.Definitions.Series1000;

namespace VelleNix.Definitions.Series1000
{
    ///<inheritdoc/>
    internal class HiTemp140Mini : HiTemp140R2
    {
        ///<inheritdoc/>
        protected override bool HasTriggerSettings => true;

        ///<inheritdoc/>
        protected override void InitializeName()
        {
            // Always uses the Mini name, unlike the parent, which picks the name from the revision
            // number.
            Name = "HiTemp140 Mini";
            Description = "Accurate temperature sensor";
        }
        ///<inheritdoc/>
        protected override void InitializeIcon()
        {
            Icon = Resources.NanoTemp125;
        }
        ///<inheritdoc/>
        protected override void SetPowerStatusParameter()
        {
            // Stores the Mini power-status parameter under the PowerStatus key of the shared
            // ConfigParameters collection.
            ConfigParameters[ConfigTypes.PowerStatus] = new HiTemp140MiniPowerStatusConfigParameter(0x08);
        }
    }
}
