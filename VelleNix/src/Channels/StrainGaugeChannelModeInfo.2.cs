/*
 * Converts a mode result to a value by dividing it by DataSizeDivisor, then by 4, then multiplying
 * by 1000, without using the mode.
 */
namespace VelleNix.Channels
{
    internal class StrainGaugeChannelModeInfo : OctProAnalogChannelModeInfo
    {
        protected override double ConvertToValue(int result, byte mode)
        {
            return (result / DataSizeDivisor) / 4.0 * 1000;
        }
    }
}
