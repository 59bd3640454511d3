using VelleNix.Helpers;

namespace VelleNix
{
    #region Class Information

    internal class DallasTemperatureChannel : Channel
    {
        // Create a new instance of the Dallas Temp class.
        internal DallasTemperatureChannel(int channelSubtype, Endianness endian, CalCalc calCalc)
            : this (channelSubtype, endian, calCalc, false) { }
        
        internal DallasTemperatureChannel(int channelSubtype, Endianness endian, CalCalc calCalc, bool usePolynomials)
            : base(endian, calCalc, channelSubtype)
        {
            // 1 for 9 or 10 bit resolution, and 2 for 11 or 12 bit resolution.
            if (((channelSubtype >> 2) & 1) == 0)
            {
                // 9 or 10 bit resolution.
                Length = 1;
            }
            else
            {
                // 11 or 12 bit resolution.
                Length = 2;
            }
            Description = "Temperature";
            SensorUnit = DisplayUnit = TemperatureC.Instance;
            switch (Length)
            {
                case 1:
                    AbsoluteRange = SensorRange = new Range(-40.0, 80.0);
                    break;
                default:
                    AbsoluteRange = SensorRange = new Range(-55.0, 125.0);
                    break;
            }
            switch (Subtype & 3)
            {
                // Resolution is set by all but
                // the two least significant bits
                // of the Global Channel type
                case 0:
                    Resolution = 0.5;
                    break;
                case 1:
                    Resolution = 0.25;
                    break;
                case 2:
                    Resolution = 0.125;
                    break;
                case 3:
                    // Polynomial calibration gives a finer resolution of 0.01 for the same
                    // subtype.
                    if (usePolynomials)
                    {
                        Resolution = 0.01;
                    }
                    else
                    {
                        Resolution = 0.1;
                    }
                    break;
            }
        }

        internal override double TranslateBytesToReading(byte[] abytReadingBytes, int Offset)
        {
            int iValue;

            if (Length == 1)
            {
                // Get the unsigned 8-bit data value.
                iValue = abytReadingBytes[Offset];
                // Temperature (in degrees C) = (value/2) - 40
                return ((iValue / 2.0d) - 40.0d);
            }
            else
            {
                byte[] bs = new byte[2];
                // Copy the 2 bytes for the temperature data value into a temp var
                System.Array.Copy(abytReadingBytes, Offset, bs, 0, 2);
                // reverse the bytes in the temp var
                if (Endianness == Endianness.LittleEndian)
                    System.Array.Reverse(bs);

                // Get the unsigned 16-bit data value.
                iValue = ((bs[0] & 0x7f) << 8) + bs[1];

                // If the sign bit is set, it means the value is negative, so
                // decrement the value by the lowest 16-bit value (0x8000 = 32768).
                if (Extensions.BitTest(bs[0], 7))
                    iValue -= 0x8000;

                // Perform the following:
                //	1) Add the offset value (55 degrees) multiplied by 256
                //	2) Clear least significant 4-bits.
                //	3) Shift 4 bits to the right.

                iValue = (iValue + (55 * 256) & unchecked(~0xf)) >> 4;
                // iTemperature (in degrees C) = (value/16) - 55
                return (((double) iValue) / 16.0d) - 55.0d;
            }
        }

        internal override byte[] TranslateReadingToBytes(byte[] abytReadingBytes, double value, int Offset)
        {
            int iValue;

            if (Length == 1)
            {
                // Temperature (in degrees C) = (value/2) - 40, so
                // value = (tempdegreesC + 40)*2
                //Clamp temperature reading to the encodable range
                if (value > 87.5)
                {
                    value = 87.5;
                }
                else if (value < -40.0)
                {
                    value = -40.0;
                }

                // For example, 10.0 degrees gives round(2 * 50) = 100, the inverse of the read
                // formula.
                iValue = (int) System.Math.Round(2 * (value + 40.0));

                //Clamp integer temperature value between byte range
                if (iValue < byte.MinValue)
                    iValue = byte.MinValue;
                else if (iValue > byte.MaxValue)
                    iValue = byte.MaxValue;

                abytReadingBytes[Offset] = (byte) (iValue & 0xff);
                return abytReadingBytes;
            }
            else
            {
                // Temperature (in degrees C) = (value/16) - 55, so
                // value = (tempdegreesC + 55)*16
                //Clamp temperature reading to the encodable range
                if (value > 127.9375)
                {
                    value = 127.9375;
                }
                else if (value < -128.0)
                {
                    value = -128.0;
                }

                // For example, 1.5625 degrees gives 16 * 56.5625 = 905.
                iValue = (int) System.Math.Round(16 * (value + 55.0));

                //Create what will become the 16-bit data value.
                iValue = 16*iValue - (55*256 & unchecked(~0xf));

                //Clamp integer temperature value between short range
                if (iValue < short.MinValue)
                    iValue = short.MinValue;
                else if (iValue > short.MaxValue)
                    iValue = short.MaxValue;

                byte[] bTemp = new byte[2];
                // Get the LSByte of the 16-bit data value.
                bTemp[0] = (byte) (iValue & 0xff);
                // Get the MSByte of the 16-bit data value.
                bTemp[1] = (byte) ((iValue >> 8) & 0xff);
                if (Endianness == Endianness.BigEndian)
                    System.Array.Reverse(bTemp);

                System.Array.Copy(bTemp, 0, abytReadingBytes, Offset, Length);
                return abytReadingBytes;
            }
        }
    }

    #endregion

}
