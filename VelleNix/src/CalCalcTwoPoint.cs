namespace VelleNix
{
    /// <summary>
    /// A module for calibrating data that contains a list of constants to adjust a reading by linear multiplication and offset.
    /// </summary>
    /// <remarks>
    /// This formula sets two parameters.
    /// <br></br>  <c>reading= (rawData - offset)/gain;</c> <br></br>
    /// <para>See also: <seealso cref="CalCalcs"/>, <seealso cref="CalCalc"/>, <seealso cref="CalCalcOnePoint"/>, <seealso cref="CalCalcOneRoundToZero"/>, <seealso cref="CalCalcTwoPointExponential"/>, <seealso cref="CalCalcTwoPointLogarithmic"/>, <seealso cref="CalCalcTwoPointReverse"/></para>
    /// </remarks>
    internal class CalCalcTwoPoint : CalCalc
    {
        /// <summary>
        /// Revises a reading by applying a formula.
        /// </summary>
        /// <param name="reading">The data value.</param>
        /// <param name="calibrationInfo">The list of constants passed to the calibrator.</param>
        /// <returns>The revised data value.</returns>
        internal override double Calculate(double reading, CalibrationInfo calibrationInfo)
        {
            Parameters = calibrationInfo;
            // Both defaults make the formula an identity, so a null set of constants, or one whose
            // count is not exactly two, returns the input unchanged.
            double divisor = 1;
            double subtractor = 0;
            if (Parameters != null)
            {
                if (Parameters.Count == 2)
                {
                    // Constants are read through the CalibrationInfo indexer, so each is rounded
                    // to 8 decimal places before use.
                    subtractor = this.Parameters[0];
                    divisor = this.Parameters[1];
                }
            }
            // For example, constants [10, 2] and raw 30 give (30 - 10) / 2 = 10.
            return (reading - subtractor) / divisor;
        }

        /// <summary>
        /// Applies the calibration formula in reverse.
        /// </summary>
        /// <param name="value">The calibrated value.</param>
        /// <param name="calibrationInfo">The list of calibration constants.</param>
        /// <returns>The uncalibrated value.</returns>
        internal override double CalculateInverse(double value, CalibrationInfo calibrationInfo)
        {
            Parameters = calibrationInfo;
            double divisor = 1;
            double subtractor = 0;
            if (Parameters != null)
            {
                if (Parameters.Count == 2)
                {
                    subtractor = this.Parameters[0];
                    divisor = this.Parameters[1];
                }
            }
            // This is the exact mirror of Calculate: with [10, 2], value 10 gives 10 * 2 + 10 =
            // 30.
            return (value * divisor) + subtractor;
        }
    }
}
