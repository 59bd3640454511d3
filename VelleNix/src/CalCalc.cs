namespace VelleNix
{
    /// <summary>
    /// The base of the calibration formulas (<see cref="CalCalcOffset"/>, <see cref="CalCalcTwoPoint"/>).
    /// A <see cref="Channel"/> calibrates its readings through one of these.
    /// </summary>
    internal abstract class CalCalc
    {
        /// <summary>
        /// The constants last passed to <see cref="Calculate"/> or <see cref="CalculateInverse(double, CalibrationInfo)"/>.
        /// </summary>
        internal CalibrationInfo Parameters { get; set; }

        /// <summary>
        /// Revises a reading by applying the formula.
        /// </summary>
        internal abstract double Calculate(double reading, CalibrationInfo calibrationInfo);

        /// <summary>
        /// Applies the formula in reverse.
        /// </summary>
        internal abstract double CalculateInverse(double value, CalibrationInfo calibrationInfo);

        /// <summary>
        /// Applies the formula in reverse with the constants last used.
        /// </summary>
        internal double CalculateInverse(double value)
        {
            return CalculateInverse(value, Parameters);
        }
    }
}
