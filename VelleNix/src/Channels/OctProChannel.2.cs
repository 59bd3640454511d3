/*
 * Concrete multi-mode channel with empty calibration hooks, so all of its behavior comes from
 * MultiModeChannel.
 */
using VelleNix.Configuration;
using VelleNix.Configuration.OctPro;
using VelleNix.Units;
using VelleNix.Communications.OctPro;

namespace VelleNix.Channels
{
    internal class OctProChannel : MultiModeChannel
    {
        protected override void UpdateCalibrationConfiguration(ConfigParameterCollection parameters)
        {
        }

        protected override void UpdateCalibration()
        {
        }
    }
}
