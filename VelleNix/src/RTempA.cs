/*
 * Defines two thermistor devices based on CryoTemp and CryoTempR3. Both use the same name strings,
 * and each defines its measurements as a single LyoThermistorTemperatureChannel.
 */
using VelleNix.Channels;
using VelleNix.Definitions;

namespace VelleNix
{
    internal class LyoTemp : CryoTemp
    {
        protected override void InitializeName()
        {
            Name = f.A(-1943397487);
            Description = f.A(-1943397473);
            DefaultID = f.A(-1943397455);
        }
        
        protected override void DefineChannels()
        {
            // Uses 65534 and big-endian byte order, where the R3 variant uses 65535 and
            // little-endian.
            Channel newChannel = new LyoThermistorTemperatureChannel(new CalCalcTwoPoint(), 65534, Endianness.BigEndian);
            // Takes the reading size from the channel's own Length, so the two values stay in
            // step.
            ReadingByteLength = newChannel.Length;
            MeasurementChannels.Add(newChannel);
        }
    }

    internal class LyoTempR3 : CryoTempR3
    {
        protected override void InitializeName()
        {
            Name = f.A(-1943397487);
            Description = f.A(-1943397473);
            DefaultID = f.A(-1943397455);
        }
        
        protected override void DefineChannels()
        {
            Channel newChannel = new LyoThermistorTemperatureChannel(new CalCalcTwoPoint(), 65535, Endianness.LittleEndian);
            ReadingByteLength = newChannel.Length;
            MeasurementChannels.Add(newChannel);
        }
    }
}
