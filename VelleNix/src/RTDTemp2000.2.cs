/*
 * Defines a single-channel 2000-series RTD logger with one RTD channel ranged 18 to 400.
 */
#pragma warning disable 1591
namespace VelleNix
{
    internal class RTDTemp2000 : Device_2000Series
    {
        protected override void InitializeName()
        {
            Name = "RTDTempX1";
            Description = "The RTDTemp 2000 series of loggers is a single channel logger with an integrated RTD.  Users will need to purchase the VelleNix 2000 Series RTD sensor which is not included with the RTDTemp 2000 logger.";
            DefaultID = "RTDTemp";
        }

        protected override void DefineChannels()
        {
            // Resetting to zero first, and assigning rather than adding later, makes the reading
            // length exactly this one channel's length, even if this method runs more than once.
            ReadingByteLength = 0;
            var ch = new Channels.RTDTemp2000Type3RTDChannel(false);
            ch.SetSensorRange(18.0, 400.0);
            ch.FCalculation = true;
            ReadingByteLength = ch.Length;
            MeasurementChannels.Add(ch);
        }

        protected override ReadingStatus DecodeStatusBytes(byte[] data, int readingIndex, int battery)
        {
            // Status bytes are never inspected, so every reading is reported OK whatever the data
            // or battery value.
            return ReadingStatus.OK;
        }
    }
}
