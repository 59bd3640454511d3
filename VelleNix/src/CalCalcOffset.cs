using MTCommon;

namespace VelleNix
{
    /// <summary>
    /// A class to apply a Offset Transformation.
    /// </summary>
    /// <keyword>CalCalcOffset</keyword>
    internal class CalCalcOffset : CalCalc
    {
        /// <summary>
        /// Perform Calibration calculations
        /// </summary>
        /// <param name="y">Raw value from device</param>
        /// <param name="data">Parameters for calculations</param>
        /// <returns>calculated value</returns>
        internal override double Calculate(double y, CalibrationInfo data)
        {
            // Parameters is replaced before the null check, so passing null also clears any
            // previously stored parameters.
            Parameters = data;

            double offset = 0;
            // A null or empty parameter list leaves the offset at zero and the value passes
            // through unchanged; only the first entry is used.
            if (data is not null)
            {
                if (data.Count > 0)
                {
                    offset = data[0];
                }
            }
            // For example, a raw 25.3 with offset 0.3 gives 25.0.
            return y - offset;
        }

        /// <summary>
        /// Perform Inverse Calibration Calculations
        /// </summary>
        /// <param name="y">Value</param>
        /// <param name="data">Parameters for calcuations</param>
        /// <returns>Inversed Calibration</returns>
        internal override double CalculateInverse(double y, CalibrationInfo data)
        {
            Parameters = data;

            double offset = 0;
            if (Parameters is not null)
            {
                if (Parameters.Count > 0)
                {
                    offset = Parameters[0];
                }
            }
            // Adds back the same first entry, so the inverse with the same data returns the
            // original raw value.
            return y + offset;
        }
    }
}
