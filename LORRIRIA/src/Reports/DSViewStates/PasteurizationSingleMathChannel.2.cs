using System;
using System.ComponentModel;
using LORRIRIA.Reports;
using VelleNix;
using VelleNix.Units;
using LORRIRIA.Properties;
using LORRIRIA.Reports.DSViewStates;

namespace LORRIRIA.Reports.DSViewStates
{
    /// <summary>
    /// Represents a sterilization math channel with variable input
    /// </summary>
    [Serializable]
    public class PasteurizationSingleMathChannel : SterilizationSingleMathChannel
    {
        public PasteurizationSingleMathChannel() { }
        protected PasteurizationSingleMathChannel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        #region Overrides

        /// <summary>
        /// Gets the description of the math channel
        /// </summary>
        public override string Description
        {
            get { return StatisticsRes.CalculatesPasteurizationUnits; }
        }

        protected override void SetTitle()
        {
            Title = StatisticsRes.PasteurizationName;
        }

        /// <summary>
        /// Initializes the parameters used in calculation the sterilization value
        /// </summary>
        protected override void InitializeSterilizationValues()
        {
            // These four values replace the base sterilization parameters for this calculation:
            // Tmin 50, Tref 60, Z 7 and trefSeconds 60.
            Tmin = 50;
            Tref = 60;
            Z = 7;
            trefSeconds = 60;
        }

        protected override Unit GetUnit()
        {
            // Results are reported in pasteurization units instead of the base class's unit.
            return PasteurizationUnits.Instance;
        }

        #endregion
    }
}
