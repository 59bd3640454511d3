/*
 * Builds an RTD channel from its base with false passed in, then sets a sensor range of 18 to 400
 * and a resolution of 0.0001.
 */
using VelleNix.Units;

namespace VelleNix.Channels
{
    class M12Type3RTDChannel : RTDTemp2000Type3RTDChannel
    {
        internal M12Type3RTDChannel()
            : base(false)
        {
            SetSensorRange(18, 400);
            Resolution = 0.0001;
        }
    }
}
