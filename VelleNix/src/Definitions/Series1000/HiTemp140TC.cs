/*
 * Gives the HiTemp140M12R2TC device its own name, description and icon; its channels and all other
 * behaviour come unchanged from that base class.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using System.Drawing;

namespace VelleNix.Definitions.Series1000
{
    class HiTemp140TC : HiTemp140M12R2TC
    {
        internal HiTemp140TC(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "HiTemp140 TC";
            Description = "HT140-TC";
        }

        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources.HiTemp140_TC;
        }
    }
}
