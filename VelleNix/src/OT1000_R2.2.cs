/*
 * Names the OT1000-R2 model by overriding only its name and description.
 */
namespace VelleNix
{
    internal class OT1000_R2 : RFOTOffline
    {
        protected override void InitializeName()
        {
            Name = "OT1000-R2";
            Description = "Oven Temperature U8/U16 Single Channel, Rev 2";
        }
    }
}
