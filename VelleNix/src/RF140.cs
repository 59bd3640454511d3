using VelleNix.Configuration;

namespace VelleNix
{
    /// <summary>
    /// RF140: a HiTemp140 with the RF140 power status (no source of its own in the tree; written
    /// from HT140 and RF140PowerStatusConfigParameter).
    /// </summary>
    internal class RF140 : HT140
    {
        internal RF140(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            base.InitializeName();

            Name = "RF140";
        }

        protected override void SetPowerStatusParameter()
        {
            ConfigParameters[ConfigTypes.PowerStatus] = new RF140PowerStatusConfigParameter(8);
        }
    }
}
