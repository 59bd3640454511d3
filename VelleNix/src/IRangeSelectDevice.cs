using System.Collections.Generic;
using VelleNix.Configuration;

namespace VelleNix
{
    /// <summary>
    /// A device whose measuring range can be selected.
    /// </summary>
    public interface IRangeSelectDevice
    {
        /// <summary>
        /// Gets all available range selections.
        /// </summary>
        IEnumerable<DeviceRangeSelection> AvailableRanges { get; }

        /// <summary>
        /// Gets or sets the current range.
        /// </summary>
        DeviceRangeSelection SelectedRange { get; set; }
    }
}
