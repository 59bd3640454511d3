/*
 * Derives an eight-channel state model from the quad state model, changing only its name,
 * description, channel count, default ID and icon resource.
 */
using VelleNix.Properties;

namespace VelleNix
{
    internal class OctState : QuadState
    {
        internal OctState(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = Constants.OctState;
            Description = Constants.OctStateDescription;
            TotalChannels = 8;
            DefaultID = Constants.OctStateDefaultID;
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.OctProcess;
        }
    }
}
