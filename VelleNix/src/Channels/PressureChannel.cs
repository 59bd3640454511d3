using MTCommon;
using MTCommon.Extensions;
using System;

namespace VelleNix.Channels
{
    /// <summary>
    /// Represent a NX pressure channel
    /// </summary>
    internal abstract class PressureChannel : Channel
    {
        internal PressureChannel(int subtype, Endianness endianness, CalCalc calCalc, string name)
            : base(endianness, calCalc, subtype, name)
        {
            // Runs before the derived constructor bodies, which read the units and reference
            // values this sets.
            TranslatePressureSubtype(subtype);
        }

        /// <summary>
        /// The same step, taken over the span of a range.
        /// </summary>
        protected double CalculateResolution(Range range, double referenceValue)
        {
            return CalculateResolution(range.Maximum - range.Minimum, referenceValue);
        }

        /// <summary>
        /// Computes Pressure resolution given the reference range and value.
        /// </summary>
        /// <param name="referenceRange"></param>
        /// <param name="referenceValue"></param>
        /// <returns></returns>
        protected double CalculateResolution(double referenceRange, double referenceValue)
        {
            // The steps pick a resolution of 1, 2, 5 or 10 from mantissaTenths, which is ten
            // times the mantissa of the range-to-value ratio rounded up.
            double accuracy = referenceRange / referenceValue;
            double resolution;
            int mantissaTenths = (int)Math.Ceiling(10.0 * accuracy.GetMantissa());

            if (mantissaTenths <= 10)
            {
                resolution = 1;
            }
            else if (mantissaTenths <= 20)
            {
                resolution = 2;
            }
            else if (mantissaTenths <= 25)
            {
                resolution = 5;
            }
            else if (mantissaTenths <= 50)
            {
                resolution = 5;
            }
            else
            {
                resolution = 10;
            }

            // The step is scaled by the power of ten from the ratio's exponent, so the resolution
            // keeps the magnitude of range / value.
            return resolution * Math.Pow(10, accuracy.GetExponent());
        }

        /// <summary>
        /// Translates the pressure subtype.
        /// </summary>
        /// <param name="p">The subtype value.</param>
        /// <exception cref="System.NotSupportedException"></exception>
        protected abstract void TranslatePressureSubtype(int p);
    }
}
