using VelleNix.Channels;
using MTCommon.Extensions;
using VelleNix.Definitions;

namespace VelleNix.Definitions.Series101AR
{
    /// <summary>
    /// Defines the 101AR100 and 101AR1000 model.
    /// </summary>
    internal class RTDTemp101A22 : Device101A22Series
    {
        /// <summary>
        /// Sets the device name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = h.A(379495637);
            Description = h.A(379495655);
        }
        
        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // When subtype bit 1 is clear, the range is converted from 18 to 400 ohms into
            // temperature. When it is set, the range stays in ohms.
            bool is400ohm = !((byte)ModelInformation.Subtype).BitTest(1); 
            double rangeMin = 18; // 18 ohm
            double rangeMax = 400; // 400 ohm
            if(is400ohm)
            {
                rangeMin = Units.TempOhms.ToRtdTemp(rangeMin, 0.01); // convert to °C
                rangeMax = Units.TempOhms.ToRtdTemp(rangeMax, 0.01); // convert to °C
            }

            Channel channel = new HighResolutionType3RTDChannel(is400ohm);
            channel.SetSensorRange(rangeMin, rangeMax);
            channel.FCalculation = true;
            // Adds to ReadingByteLength, which relies on the base starting value.
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
}
