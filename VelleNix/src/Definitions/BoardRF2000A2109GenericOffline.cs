
/*
 * Offline generic W board variant that differs only in its display name.
 */
namespace VelleNix.Definitions
{
    internal class BoardRF2000A2109GenericOffline : BoardWGenericOffline
    {
        internal BoardRF2000A2109GenericOffline(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            // The base runs first so its Description is kept, and Name is then overwritten.
            base.InitializeName();
            Name = "Board RF2000 A2109 Generic";
        }
    }
}
