namespace VelleNix
{
    internal class CalCalcOffset : CalCalc
    {
        /// <summary>
        /// Calculates using the following equation:
        /// T = T' - (c0)
        /// T represents the calibrated parameter (ex: temperature)
        /// T' represents the uncalibrated parameter (counts, volts)
        /// c0 is the constant at CalibrationInfo[0]
        /// </summary>
        /// <param name="value">the value to compute inputs for</param>
        /// <param name="parameters">the parameters used to calculate t</param>
        /// <returns>value</returns>
        internal override double Calculate(double value, CalibrationInfo parameters)
        {
            // Stores the parameters on the instance before computing, so the last calibration used
            // stays available even when it is null.
            Parameters = parameters;
            double c0 = 0.0;
            // Null or empty calibration leaves c0 at zero, so the value passes through unchanged.
            // Example: value 12.5 with c0 2.0 gives 10.5.
            if (parameters != null && parameters.Count > 0)
            {
                c0 = parameters[0];
            }

            return value - c0;
        }

        /// <summary>
        /// Calculates using the following equation:
        /// T' = T + (c0)
        /// T represents the calibrated parameter (ex: temperature)
        /// T' represents the uncalibrated parameter (counts, volts)
        /// c0 is the constant at CalibrationInfo[0]
        /// </summary>
        /// <param name="value">the value to compute inputs for</param>
        /// <param name="parameters">the parameters used to calculate t</param>
        /// <returns>value</returns>
        internal override double CalculateInverse(double value, CalibrationInfo parameters)
        {
            Parameters = parameters;
            double c0 = 0.0;
            // Reads the field just assigned, so the result matches Calculate for the same
            // parameters: Calculate then CalculateInverse returns the input.
            if (Parameters != null && Parameters.Count > 0)
            {
                c0 = Parameters[0];
            }

            return value + c0;
        }
    }
}
