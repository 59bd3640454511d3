/*
 * Reuses Volt101A behaviour, overriding only the device name and description.
 */
namespace VelleNix
{
    internal class Bridge101A : Volt101A
    {
        protected override void InitializeName()
        {
            Name = h.A(379490356);
            Description = h.A(379490377);
        }
    }
}
