/*
 * Defines a single-channel variant of SeriesBTempDevice. It supplies only its name, its
 * description text and one BTempRTDChannel, and takes all configuration and decoding from the base
 * class.
 */
using VelleNix.Channels;

namespace VelleNix.Definitions.SeriesBTemp
{
    class BTempRTD : SeriesBTempDevice
    {
        internal BTempRTD(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "BTemp RTD";
            Description = "The BTemp RTD is a Bluetooth Temp RTD series measuring device that has a Bluetooth antenna." +
                " The basic model is battery powered and includes a 1 channel, 85 ohm RTD. Additional devices are powered by USB. For a list of all available Temp RTD series devices, go to www.mtalchemy.com";
        }

        protected override void DefineChannels()
        {
            // The channel's byte length is added to ReadingByteLength, so each reading record
            // grows by exactly that channel's bytes.
            Channel rtdChannel = new BTempRTDChannel();
            ReadingByteLength += rtdChannel.Length;
            MeasurementChannels.Add(rtdChannel);
        }
    }
}
