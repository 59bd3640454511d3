/*
 * Represents a stop address as a four-byte integer of the given endianness, written with
 * WriteStopAddress and updated at start. Clone recreates it from location and endianness and
 * passes it the configuration copy through Update.
 */
using MTCommon.Extensions;

namespace VelleNix.Configuration
{
    internal class StopAddressConfigParameter : GenericIntConfigParameter
    {
        #region Constructor

        internal StopAddressConfigParameter(int location, Endianness endian)
            : base("Stop Address", location, 4, endian)
        {
            this.AssociatedCommand = COMCommand.WriteStopAddress;
            _UpdateOn = UpdateOn.Start;
        }

        #endregion Constructor

        #region Clone Methods

        internal override ConfigurationParameter Clone()
        {
            var _clone = new StopAddressConfigParameter(this.Location, this.Endian);
            _clone.Update(this.GetConfigClone());
            return _clone;
        }

        #endregion Clone Methods
    }
}
