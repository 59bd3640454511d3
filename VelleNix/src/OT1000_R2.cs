/*
 * Concrete RFOTOffline model that hands a fixed supported-revision set to its base and takes its
 * name and description from resources.
 */
#region

using VelleNix.Properties;

#endregion

namespace VelleNix
{
    internal class OT1000_R2 : RFOTOffline
    {
        internal OT1000_R2(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(3, 0, 0))
        {
        }

        protected override void InitializeName()
        {
            Name = Resources.OT1000_R2_Name;
            Description = Resources.OT1000_R2_Description;
        }
    }
}
