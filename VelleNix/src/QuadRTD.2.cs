using VelleNix.Channels;

namespace VelleNix
{
    /// <summary>
    /// Device Information for RTDQuad Data Logger.
    /// </summary>
    internal class QuadRTD : NoDisplay2000SeriesDevice
    {
        /// <summary>
        /// Initializes name and description for device
        /// </summary>
        protected override void InitializeName()
        {
            Name = Constant.Device.MHR_RTDQ2000;
            Description = Constant.Device.MHR_RTDQ2000_DES;
            // DefineChannels builds one RTD channel per count set here.
            TotalChannels = 4;
            DefaultID = "RTDQ_2K";
        }

        /// <summary>
        /// Defines channels for the device
        /// </summary>
        protected override void DefineChannels()
        {
            ReadingByteLength = 0;

            Channel channel;
            // Channels are numbered 1 to 4 in the order added, and each adds its byte length to
            // the reading length.
            for (int i = 0; i < TotalChannels; i++)
            {
                channel= new Type2RTDChannel("Type2");
                channel.IsNumbered = true;
                channel.Number = i + 1;
                channel.FCalculation = true;
                ReadingByteLength += channel.Length;
                MeasurementChannels.Add(channel);
            }
        }
    }
}
