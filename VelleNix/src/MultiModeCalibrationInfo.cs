/*
 * Keeps one calibration object per channel mode and refreshes all of them from a configuration
 * collection. Entries go in through AddCalibrationInfo and are read through a read-only view over
 * the same dictionary, so the view shows each addition without being rebuilt.
 */
#region

using System.Collections.Generic;
using VelleNix.Communications;
using VelleNix.Communications.OctPro;
using MTCommon;
using System.Collections.ObjectModel;

#endregion

namespace VelleNix
{
    internal class MultiModeCalibrationInfo<T> where T : CalibrationInfo
    {
        #region Private Members

        private Dictionary<ChannelMode, T> methodInfo;
        private readonly ReadOnlyDictionary<ChannelMode, T> _calibrations;

        #endregion

        #region Constructors

        internal MultiModeCalibrationInfo()
        {
            methodInfo = new Dictionary<ChannelMode, T>();
            _calibrations = new ReadOnlyDictionary<ChannelMode, T>(methodInfo);
        }

        #endregion

        #region Properties

        internal ReadOnlyDictionary<ChannelMode, T> Calibrations => _calibrations;

        #endregion

        #region Methods

        internal void AddCalibrationInfo(ChannelMode cm, T cv)
        {
            // Dictionary.Add throws ArgumentException when the mode already has an entry, so each
            // mode can be registered only once.
            methodInfo.Add(cm, cv);
        }

        internal void Update(VelleNix.Configuration.ConfigParameterCollection configCollection)
        {
            foreach (var calInfo in Calibrations.Values)
            {
                calInfo.Update(configCollection);
            }
        }

        #endregion
    }
}
