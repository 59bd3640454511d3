/*
 * A pasteurization variant of the sterilization single math channel that overrides only its title,
 * description, constants and output unit.
 */
using VelleNix.Units;
using ObdaLio.Helpers;
using LORRIRIA.Properties;
using System;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class PasteurizationSingleMathChannel : SterilizationSingleMathChannel
    {
        public override string Description => StatisticsRes.CalculatesPasteurizationUnits;

        protected override void SetTitle() => Title = StatisticsRes.PasteurizationName;

        /// <summary>
        /// Supplies this variant's constants through the base class's initialization hook.
        /// </summary>
        protected override void InitializeSterilizationValues()
        {
            Tmin = 50.0;
            Tref = 60.0;
            Z = 7;
            trefSeconds = 60;
        }

        protected override VelleNix.Units.Unit GetUnit()
        {
            return PasteurizationUnits.Instance;
        }
    }
}
