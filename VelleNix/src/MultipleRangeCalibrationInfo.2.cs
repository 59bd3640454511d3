using VelleNix.Configuration;
using MTCommon;
using System.Collections.Generic;

namespace VelleNix
{
    /// <summary>
    /// Represents calibratin information for device that has a different calibration for different ranges (not dependent on ChannelMode)
    /// </summary>
    internal class MultipleRangeCalibrationInfo
    {
        /// <summary>
        /// A list, not keyed by range, so calibrations stay in the order added and duplicates are
        /// allowed.
        /// </summary>
        private IList<RangeCalibrationInfo> _Calibrations;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleRangeCalibrationInfo"/> class.
        /// </summary>
        internal MultipleRangeCalibrationInfo()
        {
            _Calibrations = new List<RangeCalibrationInfo>();
        }

        /// <summary>
        /// Gets the calibrations for all ranges
        /// </summary>
        public IEnumerable<RangeCalibrationInfo> Calibrations { get { return _Calibrations; } }

        internal void AddCalibrationInfo(RangeCalibrationInfo calibrationInfo)
        {
            _Calibrations.Add(calibrationInfo);
        }

        /// <summary>
        /// Updates all inner calibrations with latest config parameters
        /// </summary>
        internal void Update(ConfigParameterCollection configParameters)
        {
            foreach (RangeCalibrationInfo calibration in _Calibrations)
            {
                // An empty list leaves nothing to update and raises no error.
                calibration.Update(configParameters);
            }
        }
    }
}
