using System.Collections.Generic;
using MTCommon.Extensions;
using Xunit;

namespace MTCommon.Tests
{
    public class MathTests
    {
        /// <summary>
        /// Zero gives mantissa 0 and exponent 0, not the −infinity of log10(0).
        /// </summary>
        [Theory]
        [InlineData(1234.0, 1.234, 3)]
        [InlineData(-0.05, -5.0, -2)]
        [InlineData(1000.0, 1.0, 3)]
        [InlineData(0.001, 1.0, -3)]
        [InlineData(0.0, 0.0, 0)]
        public void MantissaAndExponentGiveScientificNotation(double value, double mantissa, int exponent)
        {
            // Compared to twelve decimal places, because the mantissa is derived through
            // floating-point arithmetic.
            Assert.Equal(mantissa, value.GetMantissa(), 12);
            Assert.Equal(exponent, value.GetExponent());
        }

        [Fact]
        public void RoundKeepsSignificantFigures()
        {
            // The argument counts significant figures, not decimals: 1234.5 to two figures is
            // 1200.
            Assert.Equal(1200.0, 1234.5.Round(2));
            Assert.Equal(0.0123, 0.012345.Round(3), 15);
            Assert.Equal(-0.5, (-0.46).Round(1), 15);
            Assert.Equal(25.1, 25.1000000000001.Round(12), 15);
        }

        [Fact]
        public void ForceRoundingDropsBinaryNoise()
        {
            // Noise far below the value's precision is dropped, so equality on exact doubles
            // holds.
            Assert.Equal(25.1, (25.0 + 0.1000000000000001).ForceRounding());
            Assert.Equal(0.3, (0.1 + 0.2).ForceRounding());
            Assert.True(double.IsNaN(double.NaN.ForceRounding()));
        }

        [Fact]
        public void RemoveExtraDigitsRoundsToTheStepsDecimals()
        {
            // The result keeps as many decimals as the step has: 0.1 keeps one (20.0), 0.05 keeps
            // two (20.05), and 5 keeps none (13).
            Assert.Equal(20.0, 20.04999.RemoveExtraDigits(0.1));
            Assert.Equal(20.05, 20.04999.RemoveExtraDigits(0.05));
            Assert.Equal(13.0, 12.7.RemoveExtraDigits(5));
        }

        [Fact]
        public void ModIsNeverNegativeForAPositiveDivisor()
        {
            // C#'s % gives −1 here. Mod adds the divisor back to give 2.
            Assert.Equal(2, (-1).Mod(3));
            Assert.Equal(0, (-6).Mod(3));
            Assert.Equal(1, 7.Mod(3));
        }

        [Fact]
        public void StandardDeviationIsThePopulationSpread()
        {
            // The mean is 5 and the squared deviations sum to 32, so √(32/8) = 2. The sample form,
            // √(32/7), would fail.
            Assert.Equal(2.0, new List<double> { 2, 4, 4, 4, 5, 5, 7, 9 }.StandardDeviation(), 12);
            Assert.Equal(0.0, new[] { 3.0 }.StandardDeviation());
            // An empty sequence gives 0, not NaN.
            Assert.Equal(0.0, new double[0].StandardDeviation());
        }
    }
}
