/*
 * Specializes SterilizationSingleMathChannel with the SterilizationFHTUKTitle resource title and
 * fixed values Tmin 100, Tref 170, Z 20 and trefSeconds 60.
 */
using System;
using LORRIRIA.Properties;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class FhSterilizationSingleMathChannel : SterilizationSingleMathChannel
    {
        protected override void SetTitle()
        {
            this.Title = MathChannelRes.SterilizationFHTUKTitle;
        }

        protected override void InitializeSterilizationValues()
        {
            this.Tmin = 100;
            this.Tref = 170;
            this.Z = 20;
            this.trefSeconds = 60;
        }
    }
}
