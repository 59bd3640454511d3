/*
 * Clones the start timer with the same layout, endianness, delay ticks and ticks-per-day, then
 * copies its config bytes.
 */
namespace VelleNix.Configuration
{
    internal partial class StartTimerConfigParameter : TimeConfigParameter
    {
        internal override ConfigurationParameter Clone()
        {
            var clone = new StartTimerConfigParameter(Location, Length, this.Endian, StartDelayTicks, TicksPerDay);
            clone.Update(this.GetConfigClone());
            return clone;
        }
    }
}
