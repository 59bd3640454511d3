using System;

namespace VelleNix.Configuration
{
    internal static class PressureCoefficientsExtensions
    {
        static readonly int CoefficientCount = 11;

        internal static double ApplyCoefficients(this Pressure140LinearisationConfigParameter.LinearisationCoefficients coef, int x, double temperature)
        {
            double a = 0, b = 0, c = 0;
            CalculateQuadraticCoefficients(coef, temperature, ref a, ref b, ref c);

            // Here x is the raw reading and y is the pressure.
            var y = a * x * x + b * x + c;
            return y;
        }

        internal static int ApplyCoefficientsInverse(this Pressure140LinearisationConfigParameter.LinearisationCoefficients coef, double y, double temperature)
        {
            double a = 0, b = 0, c = 0;
            CalculateQuadraticCoefficients(coef, temperature, ref a, ref b, ref c);

            // Applying directly the coefficients returns pressure, we want the inverse for pressure measurement -> x
            // y = a * x^2 + b * x + c
            // a * x^2 + b * x + (c - y) = 0
            // Solving with the quadratic equation
            //      -b (+/-) sqrt(b ^2 - 4ac)
            // x = -------------------------
            //             2 * a
            // where: a*x^2 +b*x + c = 0
            // Note that typically the temperature will have minimal impact
            // on the coefficients a and b and thus the positive root of the
            // quadratic solution will be the required root for pressure (the
            // higher the raw value the higher the pressure measured).
            var radical = Math.Sqrt(b * b - (4 * a * (c - y)));
            // A negative discriminant gives NaN from Sqrt, so an unreachable pressure maps to raw
            // 0.
            if (Double.IsNaN(radical) || Double.IsInfinity(radical) || b == 0)
            {
                return 0;
            }

            if (a == 0)
            {
                // Linear case: y = b * x + c
                return (int)((y - c) / b);
            }

            if (b > 0)
            {
                // Return the positive root if the 'b' is positive
                return (int)((-b + radical) / (2 * a));
            }

            return (int)((-b - radical) / (2 * a));
        }

        /// <summary>
        /// Coefficients 0, 3, 6 and 9 build c, coefficients 1, 4, 7 and 10 build b, and
        /// coefficients 2, 5 and 8 build a. Each is a polynomial in temperature.
        /// </summary>
        static void CalculateQuadraticCoefficients(Pressure140LinearisationConfigParameter.LinearisationCoefficients coef, double temperature, ref double a, ref double b, ref double c)
        {
            var coefficients = coef;
            // With fewer than 11 coefficients, a, b and c keep the caller's zeros.
            // ApplyCoefficients then returns 0, and the inverse returns 0 through its b == 0
            // check.
            if (coefficients.Count < CoefficientCount)
                return;

            a = coef[2] + (temperature * coef[5]) + (Math.Pow(temperature, 2) * coef[8]);
            b = coef[1] + (temperature * coef[4]) + (Math.Pow(temperature, 2) * coef[7]) + (Math.Pow(temperature, 3) * coef[10]);
            c = coef[0] + (temperature * coef[3]) + (Math.Pow(temperature, 2) * coef[6]) + (Math.Pow(temperature, 3) * coef[9]);
        }
    }
}
