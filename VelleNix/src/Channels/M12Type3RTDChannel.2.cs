/*
 * RTD channel on its base with flag false, sensor range 18–400 and resolution 0.0001.
 */
using MTCommon;

namespace VelleNix.Channels
{
    internal class M12Type3RTDChannel : RTDTemp2000Type3RTDChannel
    {
        internal M12Type3RTDChannel()
            : base(false)
        {
            this.SetSensorRange(18.0, 400.0);
            Resolution = 0.0001;
        }
    }
}
