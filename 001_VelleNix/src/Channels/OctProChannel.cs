namespace VelleNix.Channels
{
    #region NameSpaces

    using System.Collections.Immutable;

    using VelleNix.Calculations;
    using VelleNix.Communications.OctPro;
    using VelleNix.Configuration;
    using VelleNix.Translators;

    using MTCommon;

    #endregion

    /// <summary>
    /// Both calibration hooks are no-ops, so configuration parameters never change this channel's
    /// calibration.
    /// </summary>
    internal class OctProChannel : MultiModeChannel
    {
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
