/*
 * Reuses the quad RTD 2000 model for an eight-channel device, replacing only its name,
 * description, channel count and default ID.
 */
namespace VelleNix
{
    internal class OctRTD2000 : QuadRTD2000
    {
        internal OctRTD2000(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = Constants.OctRTD2000;
            Description = Constants.RTDDescriptionVersion2;
            TotalChannels = 8;
            DefaultID = Constants.OctRTD2000DefaultID;
        }
    }
}
