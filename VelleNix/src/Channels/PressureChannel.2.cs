using System;
using SyleLio.Extensions;

namespace VelleNix.Channels
{
    internal abstract class PressureChannel : Channel
    {
        /// <summary>
        /// Translates the pressure subtype value
        /// </summary>
        /// <param name="value">The subtype value</param>
        protected abstract void TranslatePressureSubtype(int value);

        /// <summary>
        /// Setting appropriate resolution based on reference range of device
        /// </summary>
        protected double CalculateResolution(double referenceRange, double resolution)
        {
            var value = referenceRange / resolution;
            double rangeResolution;

            // Picks a step of 1, 2, 5 or 10 from the leading digits of range / resolution, scaled
            // by its power of ten. The bands up to 25 and up to 50 both give 5.
            var testDigit = (int)Math.Ceiling(10 * value.GetMantissa());
            if (testDigit <= 10)
                rangeResolution = 1;
            else if (testDigit <= 20)
                rangeResolution = 2;
            else if (testDigit <= 25)
                rangeResolution = 5;
            else if (testDigit <= 50)
                rangeResolution = 5;
            else
                rangeResolution = 10;

            return rangeResolution * Math.Pow(10, value.GetExponent());
        }
    }
}
