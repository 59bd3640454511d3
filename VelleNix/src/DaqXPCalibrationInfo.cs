using System;

namespace VelleNix
{
    /// <summary>
    /// This CalibrationInfo has an added parameter for the calibration date.
    /// </summary>
    class DaqXpCalibrationInfo : CalibrationInfo
    {
        /// <summary> The calibration date. </summary>
        readonly Configuration.OctPro.ConfigurationParameter<DateTime> m_calibrationDateParameter;

        /// <param name="location"> The location. </param>
        /// <param name="parent"> The config parameters that the parameters for this class will come from. </param>
        /// <param name="calibrationDateParameter"> The calibration date. </param>
        internal DaqXpCalibrationInfo(int location, Configuration.ConfigParameterCollection parent,
            Configuration.OctPro.ConfigurationParameter<DateTime> calibrationDateParameter) : base(location, parent)
        {
            // The date parameter is held on its own and is not added to the base parameter list.
            // It is read and written only through CalibrationDate.
            m_calibrationDateParameter = calibrationDateParameter;
        }

        /// <summary>
        /// The date the channel was last calibrated.
        /// </summary>
        internal DateTime CalibrationDate
        {
            // Reads and writes go straight to the shared configuration parameter, with no copy
            // kept here.
            get => m_calibrationDateParameter.Value;
            set => m_calibrationDateParameter.Value = value;
        }
    }
}
