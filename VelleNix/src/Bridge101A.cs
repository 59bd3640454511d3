/*
 * A Volt101A variant that replaces only the name and description it sets; all other behaviour is
 * inherited.
 */
namespace VelleNix
{
    /// <summary>
    /// COMPONENT CLASS
    /// </summary>
    internal class Bridge101A : Volt101A
    {
        internal Bridge101A(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "Bridge101A";
            Description = "Bridge";
        }
    }
}
