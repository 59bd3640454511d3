namespace VelleNix.Channels
{
    internal class StrainGaugeChannelModeInfo : OctProAnalogChannelModeInfo
    {
        protected override double ConvertToValue(int reading, byte _)
        {
            // The cast comes first so the divisions are floating point. The net scale is 250 /
            // DataSizeDivisor.
            var val = (double)reading / DataSizeDivisor / 4 * 1000;
            return val;
        }
    }
}
