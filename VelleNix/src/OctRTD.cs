/*
 * An eight-channel form of QuadRTD that changes only naming and icon. DefaultID is assigned twice,
 * so the later SerialNumberOctRTD value replaces the one also given to Name.
 */
using VelleNix.Channels;
using VelleNix.Communications.OctPro;
using VelleNix.Configuration;
using VelleNix.Configuration.OctPro;
using VelleNix.Properties;

namespace VelleNix
{
    internal class OctRTD : QuadRTD
    {
        internal OctRTD(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = DefaultID = Resources.SerialNumberOctRTDEng;
            Description = Resources.BaseOctRTDDescription;

            TotalChannels = 8;
            DefaultID = Resources.SerialNumberOctRTD;
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.OctRTD;
        }
    }
}
