/*
 * Multi-mode channel for OctPro devices. It overrides both calibration hooks with empty bodies, so
 * neither calibration configuration updates nor calibration updates from the base class change
 * anything on this channel.
 */
namespace VelleNix.Channels
{
    #region NameSpaces


    using VelleNix.Communications.OctPro;
    using VelleNix.Configuration;

    using MTCommon;

    #endregion

    internal class OctProChannel : MultiModeChannel
    {
        internal OctProChannel(Configuration.OctPro.ConfigurationParameter<ChannelMode> modeConfigParameter)
            : base(modeConfigParameter, true)
        {
        }

        /// <summary>
        /// The parameter collection is ignored, so no calibration settings are read from
        /// configuration for this channel.
        /// </summary>
        protected override void UpdateCalibrationConfiguration(ConfigParameterCollection parmCollection)
        {
            // do nothing
        }

        protected override void UpdateCalibration()
        {
            // do nothing
        }
    }
}
