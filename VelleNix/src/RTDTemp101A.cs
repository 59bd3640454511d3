/*
 * Defines a one-channel RTD temperature logger on top of Device_BoardR. The name and description
 * are fixed text. DefineChannels reads a subtype bit to choose Pt100 or Pt1000, sets the sensor
 * range limits, and registers a single temperature channel while adding its size to the reading
 * length.
 */
using VelleNix.Channels;
using VelleNix.Properties;
using VelleNix.Units;
using MTCommon.Extensions;

namespace VelleNix
{
    internal class RTDTemp101A : Device_BoardR
    {
        /// <summary>
        /// Passes the model data, supported revision 3, 0, 0 and two fixed flags to the base
        /// constructor.
        /// </summary>
        internal RTDTemp101A(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(3, 0, 0), false, true)
        {
        }

        protected override void InitializeName()
        {
            Name = "RTD-Temp";
            Description = "RTD-Temp 101A Series USB Data Logger";
        }

        protected override void DefineChannels()
        {
            // r3 pt100 else pt1000
            bool isP100 = !(ModelInformation.Subtype.BitTest((byte)ModelSubtype.Rtd1000));
            // The limits 18 and 400 are converted with TempOhms.ToRtdTemp only for Pt100; Pt1000
            // uses them unchanged.
            double min = 18;
            double max = 400;
            if (isP100)
            {
                min = TempOhms.ToRtdTemp(min);
                max = TempOhms.ToRtdTemp(max);
            }

            // The channel receives the same isP100 flag that decided whether the limits were
            // converted.
            Channel chTemp = new HighResolutionType3RTDChannel(isP100);
            chTemp.SetSensorRange(min, max);
            chTemp.FCalculation = true;
            // Adds rather than assigns, so the channel's bytes are counted on top of any reading
            // length already set.
            ReadingByteLength += chTemp.Length;
            MeasurementChannels.Add(chTemp);
        }
    }
}
