using VelleNix.Communications.OctPro;
using VelleNix.Configuration;

namespace VelleNix.Channels
{
    /// <summary>
    ///DataController Xplorer Pro channel.
    /// </summary>
    internal class DaqXpChannel : MultiModeChannel
    {
        /// <summary>
        /// The multi mode calibration infos
        /// </summary>
        private readonly MultiModeCalibrationInfo<DaqXpCalibrationInfo> userCalibrationInfos;

        /// <summary>
        /// Initializes a new instance of the <see cref="DaqXpChannel"/> class.
        /// </summary>
        /// <param name="multiModeChannelCp">
        /// The multi mode channel CP.
        /// </param>
        internal DaqXpChannel(Configuration.OctPro.ConfigurationParameter<ChannelMode> multiModeChannelCp) : base(multiModeChannelCp, true)
        {
            this.userCalibrationInfos = new MultiModeCalibrationInfo<DaqXpCalibrationInfo>();
        }

        /// <summary>
        /// Gets the user calibration infos.
        /// </summary>
        /// <value>
        /// The user calibration infos.
        /// </value>
        internal MultiModeCalibrationInfo<DaqXpCalibrationInfo> UserCalibrationInfos => this.userCalibrationInfos;

        /// <summary>
        /// Updates the calibration configuration.
        /// </summary>
        /// <param name="cpc">
        /// The cpc.
        /// </param>
        protected override void UpdateCalibrationConfiguration(ConfigParameterCollection cpc)
        {
            // Every stored mode's calibration is refreshed, not just the active mode's, so
            // switching modes later picks up current values.
            foreach (var info in UserCalibrationInfos.Calibrations.Values)
            {
                info.Update(cpc);
            }
        }

        /// <summary>
        /// Updates the calibration.
        /// </summary>
        protected override void UpdateCalibration()
        {
            // When the current mode has no user calibration, the existing Calibration is left
            // unchanged rather than cleared.
            if (UserCalibrationInfos.Calibrations.ContainsKey(Mode))
            {
                Calibration = UserCalibrationInfos.Calibrations[Mode];
            }
        }
    }
}
