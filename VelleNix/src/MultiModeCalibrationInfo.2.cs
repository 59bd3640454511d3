using VelleNix.Communications.OctPro;
using VelleNix.Configuration;
using MTCommon;
using System.Collections.Generic;

namespace VelleNix
{
    /// <summary>
    /// Represents capabilities of a channel with different calibrations for different modes
    /// </summary>
    internal class MultiModeCalibrationInfo<T> where T : CalibrationInfo
    {
        /// <summary>
        /// Mode-keyed storage, so each ChannelMode holds at most one calibration of type T.
        /// </summary>
        private Dictionary<ChannelMode, T> _Calibrations;
        private readonly ReadOnlyDictionary<ChannelMode, T> _CalibrationsReadOnly;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiModeCalibrationInfo{T}"/> class.
        /// </summary>
        internal MultiModeCalibrationInfo()
        {
            _Calibrations = new Dictionary<ChannelMode, T>();
            // The read-only view wraps the same dictionary, so later additions show through it
            // without rebuilding.
            _CalibrationsReadOnly = new ReadOnlyDictionary<ChannelMode, T>(_Calibrations);
        }

        /// <summary>
        /// Gets a readonly dictionary of calibrations, keyed by mode
        /// </summary>
        internal ReadOnlyDictionary<ChannelMode, T> Calibrations { get { return _CalibrationsReadOnly; } }

        internal void AddCalibrationInfo(ChannelMode mode, T calibrationInfo)
        {
            // Dictionary.Add throws ArgumentException if this mode already has a calibration.
            _Calibrations.Add(mode, calibrationInfo);
        }

        /// <summary>
        /// Updates all inner calibrations with latest config parameters
        /// </summary>
        internal void Update(ConfigParameterCollection configParameters)
        {
            // Every mode's calibration is refreshed, not just the one for the channel's current
            // mode.
            foreach (T calibration in Calibrations.Values)
            {
                calibration.Update(configParameters);
            }
        }
    }
}
