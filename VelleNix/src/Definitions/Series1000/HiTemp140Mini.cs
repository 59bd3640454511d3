/*
 * Defines a device that reuses the HiTemp140R2 channel layout and reports trigger settings, but
 * has its own display name, description, icon and power-status configuration parameter.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using System.Drawing;
using MTCommon.Extensions;

namespace VelleNix.Definitions.Series1000
{
    class HiTemp140Mini : HiTemp140R2
    {
        internal HiTemp140Mini(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override bool HasTriggerSettings => true;

        protected override void InitializeName()
        {
            Name = "HiTemp140 USB Mini";
            Description = @"HT140";
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.NanoTemp125;
        }

        /// <summary>
        /// Stores a mini-specific parameter under the PowerStatus key, so this device's power
        /// status is handled by that type rather than by whatever the base class would set.
        /// </summary>
        protected override void SetPowerStatusParameter()
        {
            ConfigParameters[ConfigTypes.PowerStatus] = new HiTemp140MiniPowerStatusConfigParameter(0x08);
        }
    }
}
