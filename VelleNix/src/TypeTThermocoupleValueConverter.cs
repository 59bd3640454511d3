/*
 * Converts between a Type T thermocouple voltage and a Celsius temperature, each way by a
 * piecewise polynomial. Each method first picks a coefficient array by testing the input against
 * ranges in order, then sums coefficient[i] × input^i. Inputs beyond the outer ranges get a
 * one-element array, so the result is a fixed end value. The two methods' end values mirror each
 * other: -270 pairs with -6.257505, and 400 pairs with 20.87197. One shared instance is exposed
 * through Instance.
 */
namespace VelleNix
{
    using System;

    internal sealed class TypeTThermocoupleValueConverter : ThermocoupleValueConverter
    {
        #region Singleton Overrides

        /// <summary>
        /// Built once by the static initializer when the type is first used, so no lock is needed
        /// here.
        /// </summary>
        public static TypeTThermocoupleValueConverter Instance { get; } = new TypeTThermocoupleValueConverter();

        #endregion
        /// <summary>
        /// Converts celsius temperature to thermocouple voltage
        /// </summary>
        internal override double TempToVoltage(double temperature)
        {
            double[] polynomial;
            double voltageResult = 0;

            // Below -270 
            if (temperature < -270)
            {
                // A single coefficient makes the loop return -6.257505 × t^0, a constant. This is
                // the same lower bound that VoltageToTemp maps back to -270.
                polynomial = new[] { -6.257505 };
            }
            // Within range -270 to 0
            else if (IsWithinRange(temperature, -270, 0))
            {
                // Index i multiplies t^i. Because the constant term is 0, TempToVoltage(0) returns
                // 0 in this branch.
                polynomial = new[] { 0, 0.038748106364, 4.4194434347e-05, 1.1844323105e-07, 2.0032973554e-08, 9.0138019559e-10, 2.2651156593e-11, 3.6071154205e-13, 3.8493939883e-15, 2.8213521925e-17, 1.4251594779e-19, 4.8768662286e-22, 1.079553927e-24, 1.3945027062e-27, 7.9795153927e-31 };
            }
            // Within range of 0 to 400
            else if(IsWithinRange(temperature, 0, 400))
            {
                polynomial = new[] { 0, 0.038748106364, 3.329222788e-05, 2.0618243404e-07, -2.1882256846e-09, 1.0996880928e-11, -3.0815758772e-14, 4.547913529e-17, -2.7512901673e-20 };
            }
            // Above 400
            else
            {
                // Clamped to 20.87197, which is the upper voltage threshold that VoltageToTemp
                // maps back to 400.
                polynomial = new[] { 20.87197 };
            }

            for (int i = 0; i < polynomial.Length; i++)
            {
                // Math.Pow(x, 0) is 1, even when x is 0, so index 0 acts as the constant term.
                // Each power is computed fresh on every pass.
                voltageResult += polynomial[i] * Math.Pow(temperature, i);
            }

            return voltageResult;
        }

        /// <summary>
        /// Converts Thermocouple Voltage to Celsius
        /// </summary>
        /// <param name="voltage">Thermocouple voltage</param>
        /// <returns>Thermocouple temperature.</returns>
        internal override double VoltageToTemp(double voltage)
        {
            double[] polynomial;
            double temperatureResult = 0;

            // Below -6.25 
            if (voltage < -6.25750500)
            {
                // Clamps to -270. With one coefficient, the loop yields -270 × v^0.
                polynomial = new[] { -270d };
            }
            // Within range -6.25 to -6.24
            else if (IsWithinRange(voltage, -6.25750500, -6.24819749))
            {
                // The range tests run top to bottom, and the first one that passes picks the
                // array. Where two ranges share an endpoint, the earlier branch decides it.
                polynomial = new[] { -311089.498713932, 0, 23933.5331720226, 2556.23085839337};
            }
            // Within range -6.24 to -6.19
            else if (IsWithinRange(voltage, -6.24819749, -6.19837589))
            {
                polynomial = new[] { 5957042.8287838900, 2881629.0375963000, 464658.7169459820, 24976.8267375689 };
            }
            // Within range -6.24 to -5.99
            else if (IsWithinRange(voltage, -6.24819749, -5.99571581))
            {
                polynomial = new[] { 143782.5017708480, 71753.3246452698, 11932.5954156290, 662.339593866358 };
            }
            // Within range of -5.99 to -5.60
            else if (IsWithinRange(voltage,  -5.99571581, -5.60296070))
            {
                polynomial = new[] { 6303.2845835643800, 3408.3271253187800, 606.6293272885270, 36.6728749186315 };
            }
            // Within range of -5.60 to 0
            else if (IsWithinRange(voltage, -5.60296070, 0))
            {
                polynomial = new[] { 0, 25.949192, -0.21316967, 0.79018692, 0.42527777, 0.13304473, 0.020241446, 0.0012668171 };
            }
            // Within range of 0 to 20.87
            else if(IsWithinRange(voltage, 0, 20.87197))
            {
                polynomial = new[] { 0, 25.928, -0.7602961, 0.04637791, -0.002165394, 0.00006048144, -0.0000007293422 };
            }
            // Above 20.87
            else
            {
                // Clamps to 400, mirroring the 20.87197 ceiling in TempToVoltage.
                polynomial = new[] { 400d };
            }

            for (int i = 0; i < polynomial.Length; i++)
            {
                temperatureResult += polynomial[i] * Math.Pow(voltage, i);
            }

            return temperatureResult;
        }
    }
}
