/*
 * Defines the Level 2000 logger as a Level1000 variant that keeps the inherited construction and
 * replaces only its name, description, default ID and icon.
 */
namespace VelleNix
{
    /// <summary>
    /// Level 2000 device definition. 
    /// </summary>
    internal class Level2000 : Level1000
    {
        internal Level2000(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        /// <summary>
        /// Replaces rather than extends the inherited naming, since base.InitializeName is not
        /// called here.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "Level 2000";
            Description = "Level 2000 Data Logger";
            DefaultID = "Level2K";
        }

        protected override void InitializeIcon() => Icon = Properties.Resources.Level2000;
    }
}
