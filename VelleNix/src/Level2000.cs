/*
 * Reuses Level1000 behavior and changes only the displayed name, description, default ID and icon.
 */
using VelleNix.Channels;
using VelleNix.Definitions;

namespace VelleNix
{
    /// <summary>
    /// Level2000 device
    /// </summary>
    internal class Level2000 : Level1000
    {
        protected override void InitializeName()
        {
            // Skips the base naming, so only these three fields are assigned here.
            Name = f.A(-1943397521);
            Description = f.A(-1943397549);
            DefaultID = f.A(-1943397533);
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.Level2000;
        }
    }
}
