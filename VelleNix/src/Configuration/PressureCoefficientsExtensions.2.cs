/*
 * Converts between an integer range and a pressure through a quadratic whose A, B and C terms are
 * each polynomials in temperature, built from a coefficient list. ApplyCoefficients evaluates A·r²
 * + B·r + C, and ApplyCoefficientsInverse solves that quadratic for r. Both get their terms from
 * CalculateQuadraticCoefficients. With fewer than 11 coefficients, A, B and C stay 0, so both
 * conversions return 0.
 */
using System;

namespace VelleNix.Configuration
{
    internal static class PressureCoefficientsExtensions
    {
        /// <summary>
        /// Indices 0 through 10 are read, so the list needs at least this many entries.
        /// </summary>
        static readonly int RequiredCoefficientCount = 11;
        internal static double ApplyCoefficients(
          this Pressure140LinearisationConfigParameter.LinearisationCoefficients coefficients,
          int range,
          double temperature)
        {
            double A = 0.0, B = 0.0, C = 0.0;
            CalculateQuadraticCoefficients(coefficients, temperature, ref A, ref B, ref C);
            return A * System.Math.Pow(range, 2) + B * range + C;
        }

        internal static int ApplyCoefficientsInverse(
          this Pressure140LinearisationConfigParameter.LinearisationCoefficients coefficients,
          double pressure,
          double temperature)
        {
            double A = 0.0, B = 0.0, C = 0.0;
            CalculateQuadraticCoefficients(coefficients, temperature, ref A, ref B, ref C);
            // This is the discriminant of A·r² + B·r + (C − pressure) = 0. A negative value makes
            // it NaN.
            double d = System.Math.Sqrt(B * B - 4.0 * A * (C - pressure));
            // The root is picked by the sign of B; a zero A gives the linear root. A zero B or a
            // NaN or infinite root gives 0, and the result is truncated toward zero.
            return double.IsNaN(d) || double.IsInfinity(d) || B == 0.0 ? 0 : A == 0.0 ? (int)((pressure - C) / B) : (int)(B > 0.0 ? (-B + d) / (2.0 * A) : (-B - d) / (2.0 * A));
        }

        private static void CalculateQuadraticCoefficients(
          Pressure140LinearisationConfigParameter.LinearisationCoefficients coefficients,
          double temperature,
          ref double A,
          ref double B,
          ref double C)
        {
            if (coefficients.Count < RequiredCoefficientCount)
                return;
            // For example, with temperature 2, A = c2 + 2·c5 + 4·c8. A goes only up to squared
            // temperature, while B and C also add a cubed term.
            A = coefficients[2] + temperature * coefficients[5] + System.Math.Pow(temperature, 2.0) * coefficients[8];
            B = coefficients[1] + temperature * coefficients[4] + System.Math.Pow(temperature, 2.0) * coefficients[7] + System.Math.Pow(temperature, 3.0) * coefficients[10];
            C = coefficients[0] + temperature * coefficients[3] + System.Math.Pow(temperature, 2.0) * coefficients[6] + System.Math.Pow(temperature, 3.0) * coefficients[9];
        }
    }
}
