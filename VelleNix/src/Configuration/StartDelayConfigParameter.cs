/*
 * Defines two parameters that are updated at start. The start delay builds on the time parameter
 * and passes its start-delay tick rate, which the base uses for conversion whenever it is
 * positive. The stop address is a four-byte integer built on the generic integer parameter. Each
 * Clone rebuilds an instance from the same layout arguments and hands it the configuration copy
 * through Update.
 */
using VelleNix.Properties;
using MTCommon.Extensions;

namespace VelleNix.Configuration
{
    internal class StartDelayConfigParameter : TimeConfigParameter
    {
        #region Constructor

        internal StartDelayConfigParameter(int location, int length, Endianness endian, int startDelayTicks, int ticksPerDay)
            : base("Start Delay Time", location, length, endian, startDelayTicks, ticksPerDay)
        {
            this.AssociatedCommand = COMCommand.WriteStartDelay;
            _UpdateOn = UpdateOn.Start;
        }

        #endregion Constructor

        #region Clone Methods

        internal override ConfigurationParameter Clone()
        {
            // StartDelayTicks and TicksPerDay are carried over so that the clone scales time the
            // same way as the original.
            var _clone = new StartDelayConfigParameter(this.Location, this.Length, this.Endian, this.StartDelayTicks, this.TicksPerDay);
            _clone.Update(this.GetConfigClone());
            return _clone;
        }

        #endregion Clone Methods
    }

    internal class StopAddressConfigParameter : GenericIntConfigParameter
    {
        internal StopAddressConfigParameter(int index, Endianness e)
            : base("Stop Address", index, length: 4, endianness: e)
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
