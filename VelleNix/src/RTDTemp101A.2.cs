/*
 * Defines a single-channel RTD logger on the Device_BoardR base. The channel range depends on how
 * the sensor is wired, which is read from the model subtype.
 */
#pragma warning disable 1591
using MTCommon.Extensions;

namespace VelleNix
{
    internal class RTDTemp101A : Device_BoardR
    {
        // The factory hands this class the older boards of its model by major revision, so
        // the logger's own revision is the one supported.
        internal RTDTemp101A(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(modelInformation.Revision.Major, modelInformation.Revision.Minor, modelInformation.Revision.Minor), false, true)
        {
        }

        protected override void InitializeName()
        {
            Name = "RTDTemp";
            Description = "Platinum RTDTemp loggers capable of methods such as three-wire or four-wire.";
        }

        protected override void DefineChannels()
        {
            // If bit 1 of the subtype is clear, the logger is four-wire; if it is set, it is
            // three-wire.
            var fourWire = !((byte)ModelInformation.Subtype).BitTest(1);
            // In three-wire mode the channel keeps these raw bounds of 18 and 400.
            var low = 18.0d;
            var high = 400.0d;
            if (fourWire)
            {
                // In four-wire mode both bounds are converted with Units.TempOhms.ToRtdTemp before
                // the range is set.
                low = Units.TempOhms.ToRtdTemp(low, .01);
                high = Units.TempOhms.ToRtdTemp(high, .01);
            }

            var ch = new Channels.HighResolutionType3RTDChannel(fourWire);
            ch.SetSensorRange(low, high);
            ch.FCalculation = true;
            // This adds to ReadingByteLength rather than resetting it, so any length already set
            // stays in the total.
            ReadingByteLength += ch.Length;
            MeasurementChannels.Add(ch);
        }
    }
}
