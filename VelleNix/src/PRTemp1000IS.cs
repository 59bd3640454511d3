namespace VelleNix
{
    /// <summary>
    /// Class for product PRTemp1000IS.
    /// </summary>
    internal class PRTemp1000IS : PRTemp1000
    {
        /// <summary>
        /// Function sets the names for the device when created.
        /// </summary>
        protected override void InitializeName()
        {
            // All names are set without calling the base method, so nothing from PRTemp1000's
            // naming is kept.
            Name = f.A(-1943388299);
            Description = f.A(-1943378858);
            DefaultID = f.A(-1943378810);
        }
    }
}
