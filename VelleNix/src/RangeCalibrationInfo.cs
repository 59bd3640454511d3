using VelleNix.Configuration;

namespace VelleNix
{
    /// <summary>
    /// Describes a calibration chunk for the RTD-Temp-X family
    /// </summary>
    public class RangeCalibrationInfo : CalibrationInfo
    {
        /// <summary>
        /// The range this calibration chunk applies to; it is fixed at construction.
        /// </summary>
        private readonly int _rangeId;

        internal RangeCalibrationInfo(int id, ConfigParameterCollection config, int rangeId) : base(id, config)
        {
            _rangeId = rangeId;
        }

        internal int RangeId { get { return _rangeId; } }
    }
}
