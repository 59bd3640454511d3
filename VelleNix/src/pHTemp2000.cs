using VelleNix.Channels;

namespace VelleNix
{
    /// <summary>
    /// pHTemp2000: the RTDTemp2000 temperature channel followed by the pHTemp2000 potential
    /// channel, as pHTemp101 pairs temperature and potential (no source of its own in the tree).
    /// </summary>
    internal class pHTemp2000 : RTDTemp2000
    {
        internal pHTemp2000(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "pHTemp2000";
            Description = "pH and Temperature Data Logger";
        }

        protected override void DefineChannels()
        {
            base.DefineChannels();

            Channel channel = new pHTemp2000PotentialChannel();
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
}
