/*
 * Turns an enhanced voltage channel into a current channel by taking the ranges and resolution the
 * base sets up and dividing them by a factor chosen from a four-bit field of the subtype. The base
 * initialization must run first, because every value scaled here is read back from what it
 * produced. After scaling, the resolution is rounded to a tidy number of decimals, and both units
 * are switched to milliamperes.
 */
using System;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    /// <summary>
    /// This class will act as an enhanced current channel.
    /// </summary>
    /// <seealso cref="VelleNix.Channels.EnhancedVoltageChannel" />
    internal class EnhancedProcessChannel : EnhancedVoltageChannel
    {
        /// <summary>
        /// The current is read across the shunt, so the external divider bit of the subtype does not apply.
        /// </summary>
        internal EnhancedProcessChannel(int subtype)
            : base(subtype, true, "Current")
        {
        }

        #region Methods

        /// <summary>
        /// This method is called to initialize the channel and provide channel specific properties
        /// </summary>
        protected override void InitializeProperties()
        {
            // Must come first: the divisions below read AbsoluteRange, SensorRange,
            // ReferenceRange, ReferenceValue and Resolution as the base leaves them.
            base.InitializeProperties();

            double conversionFactor;
            // Bits 24 to 27 of the subtype give a code from 0 to 15; codes 0 and 12 to 15 fall to
            // the default factor of 1 and leave the values unchanged.
            int range = (Subtype >> 24) & 0b1111;
            switch (range)
            {
                case 11:
                    conversionFactor = 100;
                    break;
                case 10:
                    conversionFactor = 50;
                    break;
                case 9:
                    conversionFactor = 20;
                    break;
                case 8:
                    conversionFactor = 10;
                    break;
                case 7:
                    conversionFactor = 5;
                    break;
                case 6:
                    conversionFactor = 2;
                    break;
                case 5:
                    conversionFactor = 1;
                    break;
                case 4:
                    conversionFactor = 0.5;
                    break;
                case 3:
                    conversionFactor = 0.2;
                    break;
                case 2:
                    conversionFactor = 0.1;
                    break;
                case 1:
                    conversionFactor = 0.05;
                    break;
                default:
                    conversionFactor = 1;
                    break;
            }

            // Each limit is divided by the same factor, so with code 9 (factor 20), a range of -10
            // to 10 becomes -0.5 to 0.5.
            AbsoluteRange = new Range(AbsoluteRange.Minimum / conversionFactor, AbsoluteRange.Maximum / conversionFactor);
            SensorRange = new Range(SensorRange.Minimum / conversionFactor, SensorRange.Maximum / conversionFactor);
            ReferenceRange /= conversionFactor;
            ReferenceValue /= conversionFactor;
            var modResolution = Resolution / conversionFactor;
            // Digits kept = 1 minus the ceiling of log10. For example, 0.001 / 20 = 0.00005 gives
            // log10 ≈ -4.3, a ceiling of -4, and 5 digits, so rounding keeps 0.00005 and drops
            // noise from the division. Math.Round accepts only 0 to 15 digits, so a divided
            // resolution above 10 would make the next call throw.
            var numberDigits = -(int) Math.Ceiling(Math.Log10(modResolution)) + 1;
            Resolution = Math.Round(modResolution, numberDigits);
            // Both units become milliamperes no matter what the base assigned.
            SensorUnit = DisplayUnit = Milliamperes.Instance;
        }

        #endregion
    }
}
