namespace VelleNix
{
    /// <summary>
    /// Bridge120: the Bridge110 logger under its own name (no source of its own in the tree;
    /// written from Bridge110).
    /// </summary>
    internal class Bridge120 : Bridge110
    {
        internal Bridge120(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            base.InitializeName();

            Name = "Bridge120";
        }
    }
}
