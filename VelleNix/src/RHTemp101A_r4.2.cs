/*
 * Replaces the base's last channel with a digital humidity channel. The old length is swapped for
 * the new one in ReadingByteLength.
 */
using VelleNix.Channels;

namespace VelleNix
{
    internal class RHTemp101A_r4 : RHTemp101A
    {
        protected override void DefineChannels()
        {
            base.DefineChannels();
            ReadingByteLength -= MeasurementChannels[MeasurementChannels.Count - 1].Length;

            Channel rhChannel = new HoneywellDigitalHumidity();
            rhChannel.SetSensorRange(0, 95);
            ReadingByteLength += rhChannel.Length;
            MeasurementChannels[MeasurementChannels.Count - 1] = rhChannel;
        }
    }
}
