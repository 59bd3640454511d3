using System.Collections.Generic;
using System.Linq;

namespace VelleNix.Configuration
{
    internal class RangeSelectConfigParameter : ConfigurationParameter
    {
        /// <summary>
        /// List of available ranges to select from
        /// </summary>
        private IEnumerable<DeviceRangeSelection> Ranges;

        /// <summary>
        /// List of channels that should update after range changes
        /// </summary>
        private IEnumerable<VelleNix.Channels.IMultipleRangeChannel> Channels;

        /// <summary>
        /// The actively selected range
        /// </summary>
        private DeviceRangeSelection _selectedRange;

        /// <summary>
        /// Creates a new range select parameter based on the given information
        /// </summary>
        internal RangeSelectConfigParameter(int location, IEnumerable<DeviceRangeSelection> rangeList, IEnumerable<VelleNix.Channels.IMultipleRangeChannel> channels)
            : base("Range Select", location, 1)
        {
            Ranges = rangeList;
            Channels = channels;
            // Because the backing field starts null, this assignment updates every channel and the
            // bytes. An empty range list leaves it null.
            SelectedRange = Ranges.FirstOrDefault();
            AssociatedCommand = COMCommand.WriteRangeSelect;
            _UpdateOn = VelleNix.Configuration.UpdateOn.Configuration;
        }

        /// <summary>
        /// The actively selected range
        /// </summary>
        internal DeviceRangeSelection SelectedRange
        {
            get { return _selectedRange; }
            set
            {
                // A change is made only when both the reference and the Id differ. Distinct
                // objects sharing an Id count as the same range.
                if ((object)_selectedRange != (object)value && _selectedRange?.Id != value?.Id)
                {
                    _selectedRange = value;

                    // Channels are updated before the bytes, so they see the new range even when
                    // it is null.
                    foreach (var channel in Channels)
                    {
                        channel.Update(value);
                    }

                    UpdateBytes();
                }
            }
        }

        /// <summary>
        /// Dictates according to the device associated with this configuration parameter
        /// how to interpret the given configuration data
        /// </summary>
        protected override void TranslateToParameter(byte[] parameter)
        {
            // An unknown Id falls back to the first range. First throws if the range list is
            // empty.
            SelectedRange = Ranges.FirstOrDefault(r => r.Id == parameter[0]) ?? Ranges.First();
        }

        /// <summary>
        /// Dictates according to the device associated with this configuration parameter
        /// how to turn the value of this parameter into the byte[] that the device understands
        /// </summary>
        protected override void TranslateToBytes()
        {
            // With no range selected, ConfigBytes keeps its previous content.
            if (SelectedRange == null) return;
            ConfigBytes = new byte[] { SelectedRange.Id };
        }

        internal override ConfigurationParameter Clone()
        {
            // The clone shares the range and channel lists, so selecting on the clone also updates
            // the original's channels.
            var clone = new RangeSelectConfigParameter(Location, Ranges, Channels);
            clone.Update(GetConfigClone());

            return clone;
        }
    }
}
