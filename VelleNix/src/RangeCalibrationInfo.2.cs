using VelleNix.Channels;
using VelleNix.Configuration;

namespace VelleNix
{
    /// <inheritdoc />
    /// <summary>
    /// The class that contains information about an instance of a device's range calibration.
    /// </summary>
    public class RangeCalibrationInfo : CalibrationInfo
    {
        private readonly int range;

        /// <summary>
        /// The range id is stored alongside the index and configuration given to the base
        /// calibration record.
        /// </summary>
        internal RangeCalibrationInfo(int index, ConfigParameterCollection config, int rangeId) : base(index, config) => range = rangeId;

        internal int RangeId => range;
    }
}
