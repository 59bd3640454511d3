/*
 * Reuses the inherited generic board definition and changes only the name and description, both
 * set from one resource string.
 */
using VelleNix.Properties;

namespace VelleNix.Definitions.Series101AR
{
    internal class Board101A23Generic256 : Board101A22Generic
    {
        protected override void InitializeName()
        {
            Name = Resources.Board101A23N;
            Description = Resources.Board101A23N;
        }
    }
}
