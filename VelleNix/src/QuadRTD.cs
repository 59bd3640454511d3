/*
 * Describes a four-input 2-wire RTD device. InitializeName sets the name, description, channel
 * count and default ID, and DefineChannels then builds one Type2RTDChannel per input, numbered 1
 * to 4, adding each channel's length to ReadingByteLength.
 */
using VelleNix.Channels;
using VelleNix.Properties;

namespace VelleNix
{
    internal class QuadRTD : NoDisplay2000SeriesDevice
    {
        internal QuadRTD(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Protected Methods

        protected override void InitializeName()
        {
            this.Name = "Quad RTD (Type 2)";
            this.Description = "Interface to 4 2-Wire RTD probes and logs temperature.";
            this.TotalChannels = 4;
            this.DefaultID = "271";
        }

        protected override void DefineChannels()
        {
            Channel channel;
            // Reset so the total is the sum over exactly these four channels.
            this.ReadingByteLength = 0;

            // The loop count comes from TotalChannels, which InitializeName sets to 4; if it were
            // still zero, no channels would be built.
            for (int i = 0; i < this.TotalChannels; i++)
            {
                channel = new Type2RTDChannel("°C");
                channel.IsNumbered = true;
                channel.Number = i + 1;
                channel.FCalculation = true;
                this.ReadingByteLength += channel.Length;
                this.MeasurementChannels.Add(channel);
            }
        }

        #endregion // Protected Methods
    }
}
