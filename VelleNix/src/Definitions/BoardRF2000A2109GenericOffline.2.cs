/*
 * An offline generic Board_W device; the base setup runs first, so the name set here replaces the
 * base one.
 */
using VelleNix.Data;

namespace VelleNix.Definitions
{
    internal class BoardRF2000A2109GenericOffline : BoardWGenericOffline
    {
        protected override void InitializeName()
        {
            base.InitializeName();
            Name = h.A(379502288);
        }
    }
}
