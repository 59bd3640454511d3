/*
 * An eight-channel form of QuadProcess2000 that keeps its behaviour and only changes the name,
 * description and default ID, and sets TotalChannels to 8.
 */
using VelleNix.Channels;
using VelleNix.Communications.OctPro;
using VelleNix.Configuration;
using VelleNix.Configuration.OctPro;
using VelleNix.Properties;

namespace VelleNix
{
    internal class OctProcess2000 : QuadProcess2000
    {
        protected override void InitializeName()
        {
            Name = Resources.SerialNumberOctProcess2000;
            Description = Resources.BaseOctProcess2000Description;
            TotalChannels = 8;
            DefaultID = Resources.SerialNumberOctProcess2000;
        }
    }
}
