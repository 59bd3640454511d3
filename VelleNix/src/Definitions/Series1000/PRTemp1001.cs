namespace VelleNix.Definitions.Series1000
{
    /// <summary>
    /// PRTemp1001: the PRTemp140 pressure and temperature logger on the 1001 board (no source of
    /// its own in the tree; written from PRTemp140). The factory also builds the PRTemp1001Ex
    /// model with this class, for every revision (it tells none apart), so the logger's own
    /// revision is the one supported.
    /// </summary>
    internal class PRTemp1001 : PRTemp140
    {
        internal PRTemp1001(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            base.InitializeName();

            Name = "PRTemp1001";
        }
    }

    internal class PRTemp1001IS : PRTemp1001
    {
        internal PRTemp1001IS(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            base.InitializeName();

            Name = "PRTemp1001IS";
        }
    }
}
