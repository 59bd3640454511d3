/*
 * Reads a resistance in ohms through the Type1RTDChannel base and converts it to degrees Celsius,
 * and on writing converts a temperature to ohms before the base encodes it.
 */
using VelleNix.Units;
using System;

namespace VelleNix.Channels
{
    internal class Temp1000PType1RTDChannel : Type1RTDChannel
    {
        internal Temp1000PType1RTDChannel(string name = "Temperature")
            : base(name)
        {
        }

        protected override void InitializeUnitRange()
        {
            Length = 2;
            SensorUnit = TemperatureC.Instance;
            AbsoluteRange = new Range(-200, 850);
            SensorRange = new Range(-100, 260);
            Resolution = 0.05;
        }


        internal override double TranslateBytesToReading(byte[] data, int index)
        {
            double tempOhm = base.TranslateBytesToReading(data, index);
            return TempOhms.ToRtdTemp(tempOhm, -1);
        }


        internal override byte[] TranslateReadingToBytes(byte[] data, double reading, int index)
        {
            // This reverses the reading path: temperature becomes ohms here, then the base turns
            // the ohms into bytes.
            double ohms = Temperature.ToRtdResistance(reading);
            return base.TranslateReadingToBytes(data, ohms, index);
        }

    }
}
