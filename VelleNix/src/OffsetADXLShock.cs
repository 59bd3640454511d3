using System;
using MTCommon.Extensions;
using VelleNix;
using MTCommon;

namespace VelleNix
{
    /// <summary>
    /// Parameter for translating floating point numbers to ADXL shock IEPE translated bytes.
    /// </summary>
    internal class OffsetADXLShock : CalibrationParameter
    {
        /// <summary>
        /// The format index in the array of formats, formatIndex, in OffsetADXLShock is the format specified by that logger's respective
        /// translation formatting software.
        /// </summary>
        private int formatIndex;
        /// <summary>
        /// Conversion factor used to control data retrieval precision error since the formatted bytes have a maximum value of
        /// 65536 (2^16) bytes.
        /// </summary>
        private double conversionFactor;
        /// <summary>
        /// The maximum ADXL limit based on the format index.
        /// </summary>
        private double maxLimit;
        /// <summary>
        /// Scale factor used to determine set bytes for output data.
        /// </summary>
        private int scaleFactor;

        /// <summary>
        /// Sets up the OffsetADXLShock class instance with given parameters.
        /// </summary>
        /// <param name="size">The length of the data array.</param>
        /// <param name="endian">The endianness of the logger.</param>
        /// <param name="format">The format index of supported formats for specific device.</param>
        /// <param name="factor">The conversion factor of the configured offset value.</param>
        internal OffsetADXLShock(int size, Endianness endian, int format, double factor)
            : base(size, 2, endian, 0)
        {
            // The format selects the limit set in CalculateADXLLimits. Only formats 0-4, 7, 9 and
            // 10 are accepted there; any other format throws on decode.
            formatIndex = format;
            conversionFactor = factor;
        }

        /// <summary>
        /// A method to translate bytes into a decimal value.
        /// </summary>
        /// <param name="bytes">Bytes received from the device.</param>
        protected override void TranslateToParameter(byte[] bytes)
        {
            // This must run first. scaleFactor and maxLimit below come from it, and unsupported
            // formats throw here before any bytes are read.
            CalculateADXLLimits();

            Int32 tempValue;
            double tempMultiplier = 0;
            Int32 moveFactor = 1;
            // One-byte layouts hold a signed byte at 1/16 the resolution of two-byte ones, so
            // moveFactor 16 puts both on the same 1/65536 scale.
            if (Length == 1)
            {
                tempValue = bytes[0];
                if (bytes[0].BitTest(7))
                {
                    tempValue -= 256;
                }

                moveFactor = 16;
            }
            else
            {
                // After the reversal bytes[0] is the high byte. The array passed in is reordered
                // in place.
                if (Endian == Endianness.LittleEndian)
                {
                    Array.Reverse(bytes);
                }

                tempValue = (bytes[0] << 8) | bytes[1];
                if (bytes[0].BitTest(7))
                {
                    tempValue -= 65536;
                }
            }

            // ~-scaleFactor equals scaleFactor - 1, so the raw count is held to [-scaleFactor,
            // scaleFactor - 1], e.g. [-2048, 2047] for two bytes.
            if (tempValue > ~-scaleFactor)
            {
                tempValue = ~-scaleFactor;
            }
            else if (tempValue < -scaleFactor)
            {
                tempValue = -scaleFactor;
            }

            //divide by conversion factor: x.y
            tempMultiplier = tempValue * moveFactor / 65536.0 / conversionFactor;

            // Example with conversionFactor 1: raw 2047 gives 2047/65536 ≈ 0.031, and one-byte 127
            // gives 127*16/65536 ≈ 0.031. The result is then held to ±maxLimit, keeping its sign.
            if (Math.Abs(tempMultiplier) > maxLimit)
            {
                tempMultiplier = Math.Sign(tempMultiplier) * maxLimit;
            }

            // Formats 2 and 4 keep three decimals, the others two.
            switch (formatIndex)
            {
                //Pre-rounding to fix conversion floating point errors
                case 0:
                case 1:
                case 3:
                case 7:
                case 9:
                case 10:
                    tempMultiplier = Math.Round(tempMultiplier, 2);
                    break;
                case 2:
                case 4:
                    tempMultiplier = Math.Round(tempMultiplier, 3);
                    break;
                default:
                    // Formats rejected by CalculateADXLLimits have already thrown above, so only
                    // the listed ones reach this switch.
                    throw new NotSupportedException(Properties.ExceptionsRes.RangeNotSupported);
            }

            AssignValue(tempMultiplier, false);
        }

        /// <summary>
        /// A function that assigns limit values based on the specified index of supported XYZmax configurations and the XYZ
        /// configuration format.
        /// </summary>
        protected void CalculateADXLLimits()
        {
            // Two-byte scale factors are 16 times the one-byte ones (128 to 2048, 192 to 3072),
            // matching moveFactor 16 in both translations.
            switch (formatIndex)
            {
                //ADXL limits
                case 0: //ADXL150
                    maxLimit = 4;
                    if (Length == 1)
                    {
                        scaleFactor = 128;
                    }
                    else
                    {
                        scaleFactor = 2048;
                    }

                    break;
                case 1: //ADXL180
                    maxLimit = 8;
                    if (Length == 1)
                    {
                        scaleFactor = 128;
                    }
                    else
                    {
                        scaleFactor = 2048;
                    }

                    break;
                case 2: //ADXL250
                    // Formats 2 and 4 exist only in the two-byte layout.
                    if (Length == 1)
                    {
                        throw new NotSupportedException(Properties.ExceptionsRes.RangeNotSupported);
                    }

                    maxLimit = 3;
                    scaleFactor = 10240;
                    break;
                case 3: //ADXL250
                    maxLimit = 2;
                    if (Length == 1)
                    {
                        scaleFactor = 128;
                    }
                    else
                    {
                        scaleFactor = 2048;
                    }

                    break;
                case 4: //ADXL250
                    if (Length == 1)
                    {
                        throw new NotSupportedException(Properties.ExceptionsRes.RangeNotSupported);
                    }

                    maxLimit = 1.5;
                    scaleFactor = 6144;
                    break;
                case 7: //ADXL350
                    maxLimit = 6;
                    if (Length == 1)
                    {
                        scaleFactor = 192; //Scale factor
                    }
                    else
                    {
                        scaleFactor = 3072;
                    }

                    break;
                case 9: //ADXL350
                    maxLimit = 12;
                    if (Length == 1)
                    {
                        scaleFactor = 192;
                    }
                    else
                    {
                        scaleFactor = 3072;
                    }

                    break;
                case 10: //ADXL0345
                    maxLimit = 16;
                    if (Length == 1)
                    {
                        scaleFactor = 128;
                    }
                    else
                    {
                        scaleFactor = 2048;
                    }

                    break;
                case 5: //ADXL150Precision - no limits
                case 6: //ADXL150PrecisionLTP - no limits
                case 8:
                default:
                    throw new NotSupportedException(Properties.ExceptionsRes.RangeNotSupported);
            }
        }

        /// <summary>
        /// A method to translate set calibration offset into a byte array.
        /// </summary>
        protected override void TranslateToBytes()
        {
            // maxLimit and scaleFactor are not set here. They keep the values from the last
            // CalculateADXLLimits call, which only TranslateToParameter makes.
            var tempValue = Value;
            var tempBytes = new byte[Length];
            int setBytes = 0;
            int moveFactor = 1;

            if (Length == 1)
            {
                moveFactor = 16;
            }

            if (Math.Abs(tempValue) > maxLimit)
            {
                tempValue = Math.Sign(tempValue) * maxLimit;
            }

            // The cast applies before the division, so the one-byte count truncates toward zero.
            // Example with conversionFactor 1 and value 0.01: 655.36 rounds to 655, and one byte
            // gives 655/16 = 40.
            setBytes = (int)Math.Round(65536 * tempValue * conversionFactor) / moveFactor;

            if (setBytes > ~-scaleFactor)
            {
                setBytes = ~-scaleFactor;
            }
            else if (setBytes < -scaleFactor)
            {
                setBytes = -scaleFactor;
            }

            if (Length == 1)
            {
                // The casts keep the low bits, so negative counts are written in two's complement.
                tempBytes[0] = (byte)setBytes;
            }
            else
            {
                tempBytes[0] = (byte)(setBytes >> 8);
                tempBytes[1] = (byte)setBytes;

                // This mirrors the decoder, which reverses little-endian input before reading
                // bytes[0] as the high byte.
                if (Endian == Endianness.LittleEndian)
                {
                    Array.Reverse(tempBytes);
                }
            }

            ConfigBytes = tempBytes;
        }
    }
}
