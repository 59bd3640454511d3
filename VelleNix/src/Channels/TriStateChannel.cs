using VelleNix.Units;
using System;
using System.Linq;

namespace VelleNix.Channels
{
    internal class TriStateChannel : StateChannel
    {
        public TriStateChannel()
        {
            SensorRange = AbsoluteRange = new Range(0.0, 2);
        }

        /// <summary>
        /// Translate the bytes we receive from the unit to the reading.
        /// </summary>
        /// <param name="data">byte array</param>
        /// <param name="index">starting index</param>
        /// <returns>reading</returns>
        internal override double TranslateBytesToReading(byte[] data, int index)
        {
            // Only the low two bits carry the state, giving 0 to 3 while the declared range is 0
            // to 2.
            return data[index] & 0x03;
        }
    }
}
