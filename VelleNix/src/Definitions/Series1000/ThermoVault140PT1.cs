namespace VelleNix.Definitions.Series1000
{
    /// <summary>
    /// ThermoVault140PT1: a HiTemp140 under its own name (no source of its own in the tree;
    /// written from HT140).
    /// </summary>
    internal class ThermoVault140PT1 : HT140
    {
        internal ThermoVault140PT1(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "ThermoVault140PT1";
            Description = "HiTemp140";
        }
    }
}
