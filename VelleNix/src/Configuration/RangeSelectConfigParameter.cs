/*
 * Holds a one-byte range selection taken from a fixed set of device ranges, and pushes each change
 * of selection to every associated multi-range channel. Decoding looks up the range whose Id
 * matches the first byte and falls back to the first listed range when none matches. Encoding
 * writes the selected Id back as the single byte, and changes are sent with the range-select
 * command on configuration updates.
 */
using System.Collections.Generic;
using System.Linq;
using VelleNix.Channels;

namespace VelleNix.Configuration
{
    internal class RangeSelectConfigParameter : ConfigurationParameter
    {
        private IEnumerable<DeviceRangeSelection> deviceRanges;
        private IEnumerable<IMultipleRangeChannel> channels;
        private DeviceRangeSelection rangeSelect;

        internal RangeSelectConfigParameter(int location, IEnumerable<DeviceRangeSelection> deviceRanges, IEnumerable<IMultipleRangeChannel> channels)
            : base(GetSigned(nameof(RangeSelectConfigParameter)), location, 1)
        {
            this.deviceRanges = deviceRanges;
            this.channels = channels;
            // The backing field starts null, so this pushes the first range to the channels; with
            // an empty list both sides are null and nothing happens.
            SelectedRange = deviceRanges.FirstOrDefault();
            AssociatedCommand = VelleNix.Interfaces.Commands.COMCommand.WriteRangeSelect;
            this._UpdateOn = VelleNix.Configuration.UpdateOn.Configuration;
        }

        internal DeviceRangeSelection SelectedRange
        {
            get
            {
                return rangeSelect;
            }
            set
            {
                // Selections are compared by Id, so assigning an equal range skips both the
                // channel updates and the byte rebuild.
                if (rangeSelect?.Id == value?.Id)
                    return;

                rangeSelect = value;
                foreach (var channel in channels)
                {
                    channel.Update(value);
                }
                UpdateBytes();
            }
        }

        protected override void TranslateToParameter(byte[] bytes)
        {
            var range = deviceRanges.FirstOrDefault(x => x.Id == bytes[0]);
            if (range == null)
            {
                // First throws if the range list is empty.
                range = deviceRanges.First();
            }

            SelectedRange = range;
        }

        protected override void TranslateToBytes()
        {
            // Leaves ConfigBytes unchanged when nothing is selected.
            if (SelectedRange == null)
                return;

            this.ConfigBytes = new byte[] { SelectedRange.Id };
        }

        internal override ConfigurationParameter Clone()
        {
            var clone = new RangeSelectConfigParameter(Location, deviceRanges, channels);
            clone.Update(GetConfigClone());
            return clone;
        }
    }
}
