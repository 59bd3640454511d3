using VelleNix.Configuration;

namespace VelleNix.Channels
{
    /// <summary>
    /// A channel that measures over one of several device ranges, each with its own calibration.
    /// </summary>
    internal interface IMultipleRangeChannel
    {
        /// <summary>
        /// The calibrations of every range.
        /// </summary>
        MultipleRangeCalibrationInfo CalibrationInfos { get; }

        /// <summary>
        /// Switches the channel to the selected range.
        /// </summary>
        void Update(DeviceRangeSelection rangeSelection);
    }
}
