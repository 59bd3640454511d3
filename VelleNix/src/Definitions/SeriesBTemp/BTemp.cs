/*
 * Describes a one-channel temperature logger on the BTemp device base; BTempRH builds on it by
 * appending humidity.
 */
using VelleNix.Channels;
using VelleNix.Properties;

namespace VelleNix.Definitions.SeriesBTemp
{
    internal class BTemp : SeriesBTempDevice
    {
        internal BTemp(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = Resources.BTTempName;
            Description = Resources.BTempDescription;
        }

        protected override void DefineChannels()
        {
            var channel = new BTempTemperatureChannel();
            // Added rather than assigned, so a subclass that calls this first keeps the
            // temperature length.
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
}
