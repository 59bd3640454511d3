/*
 * Describes an RTD logger on the BoardR base with one channel whose class depends on the board's
 * minor revision. It also lets a caller turn the older channel's ApplyFix on or off from the
 * calibration.
 */
using static VelleNix.Device_BoardR;
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Units;
using MTCommon.Extensions;

namespace VelleNix
{
    internal class Temp101A : Device_BoardR
    {
        // The factory hands this class the older boards of its model by major revision, so
        // the logger's own revision is the one supported.
        internal Temp101A(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(modelInformation.Revision.Major, modelInformation.Revision.Minor, modelInformation.Revision.Minor), false, true)
        {
        }

        protected override void InitializeName()
        {
            Name = "Temp101A";
            Description = "Temp101A USB Logger";
        }

        protected override void DefineChannels()
        {
            // BitTest(1) on the subtype byte decides ohms. When ohms is false, the -40 to 80 range
            // is converted from TemperatureC to TempOhms before it becomes the sensor range.
            bool ohms = !((byte)ModelInformation.Subtype).BitTest(1);
            double low = -40, high = 80;
            if (!ohms)
            {
                low = TemperatureC.Instance.Convert(low, TempOhms.Instance);
                high = TemperatureC.Instance.Convert(high, TempOhms.Instance);
            }
            Channel rtdChannel = null;

            if (ModelInformation.Revision.Minor >= 2)
                rtdChannel = new RTDCompactFixedChannel(ohms);
            else
                rtdChannel = new RTDCompactTemp101ABugfixChannel(ohms);

            rtdChannel.SetSensorRange(low, high);

            // Added to whatever length is already set, unlike Temp101, which assigns it.
            ReadingByteLength += rtdChannel.Length;
            MeasurementChannels.Add(rtdChannel);
        }

        internal void UpdateRTDBugfix()
        {
            // Does nothing for minor revision 2 and later, whose channel is not the bugfix type.
            // ApplyFix is true only when calibration value 1 equals exactly 1.0, and it is read
            // once, so later calibration changes need another call.
            if (!(Channels[0] is RTDCompactTemp101ABugfixChannel)) return;

            if (Channels[0].Calibration[1] == 1.0)
                (Channels[0] as RTDCompactTemp101ABugfixChannel).ApplyFix = true;
            else
                (Channels[0] as RTDCompactTemp101ABugfixChannel).ApplyFix = false;
        }
    }
}
