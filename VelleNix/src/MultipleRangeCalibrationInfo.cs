/*
 * Holds an ordered list of range calibrations and pushes a configuration collection into each one.
 * AddCalibrationInfo appends with no duplicate or null check, and Update visits items in insertion
 * order.
 */
#region

using System.Collections.Generic;

#endregion

namespace VelleNix
{
    /// <summary>
    /// A collection of RangeCalibrationInfo objects.
    /// This is used for any device that supports multiple range calibration.
    /// </summary>
    internal class MultipleRangeCalibrationInfo
    {
        #region Private Fields
        private IList<RangeCalibrationInfo> _calibrations;
        #endregion

        #region Constructor
        internal MultipleRangeCalibrationInfo()
        {
            _calibrations = new List<RangeCalibrationInfo>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns the live list typed as IEnumerable, so later additions are visible to anyone
        /// already holding it.
        /// </summary>
        public IEnumerable<RangeCalibrationInfo> Calibrations
        {
            get { return _calibrations; }
        }
        #endregion

        #region Public Methods
        internal void AddCalibrationInfo(RangeCalibrationInfo info)
        {
            this._calibrations.Add(info);
        }

        internal void Update(VelleNix.Configuration.ConfigParameterCollection configCollection)
        {
            foreach (RangeCalibrationInfo calInfo in _calibrations)
            {
                calInfo.Update(configCollection);
            }
        }
        #endregion
    }
}
