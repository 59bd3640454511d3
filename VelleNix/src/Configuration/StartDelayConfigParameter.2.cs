/*
 * Defines two parameters that may be written only at Start: a start delay that uses
 * TimeConfigParameter's tick conversion, and a stop address stored as a four-byte integer in the
 * given endianness. Each Clone creates a fresh instance with the same layout and replays a copy of
 * the current bytes through Update.
 */
using VelleNix.Properties;
using MTCommon;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Represents the start delay parameter
    /// </summary>
    internal class StartDelayConfigParameter : TimeConfigParameter
    {
        internal StartDelayConfigParameter(int index, int length, Endianness e, int startDelayTicks, int ticksPerDay)
            : base(DefaultGroup, index, length, e, startDelayTicks, ticksPerDay)
        {
            AssociatedCommand = COMCommand.WriteStartDelay;
            // RequiresReset reports a reset only for UpdateOn.Configuration, so a change to this
            // parameter alone never demands one.
            _UpdateOn = UpdateOn.Start;
        }

        internal override ConfigurationParameter Clone()
        {
            // StartDelayTicks and TicksPerDay are passed on, so the clone converts between ticks
            // and seconds at the same rate.
            var copy1 = new StartDelayConfigParameter(Location, Length, Endian, StartDelayTicks, TicksPerDay);
            copy1.Update(GetConfigClone());
            return copy1;
        }
    }

    internal class StopAddressConfigParameter : GenericIntConfigParameter
    {
        internal StopAddressConfigParameter(int index, Endianness e)
            : base(DefaultGroup, index, length: 4, endian: e)
        {
            AssociatedCommand = COMCommand.WriteStopAddress;
            _UpdateOn = UpdateOn.Start;
        }

        internal override ConfigurationParameter Clone()
        {
            var copy1 = new StopAddressConfigParameter(this.Location, this.Endian);
            copy1.Update(GetConfigClone());
            return copy1;
        }
    }
}
