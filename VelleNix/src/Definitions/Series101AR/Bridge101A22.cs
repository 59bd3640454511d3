/*
 * Inherits the whole Volt101A22 definition, including its subtype-built channel, reading rates and
 * full-name format, and swaps only the name and description resources.
 */
using VelleNix.Properties;

namespace VelleNix.Definitions.Series101AR
{
    internal class Bridge101A22 : Volt101A22
    {
        internal Bridge101A22(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = Resources.Bridge101A22Name;
            Description = Resources.Bridge101A22Description;
        }
    }
}
