/*
 * Specializes SterilizationSingleMathChannel with the SterilizationFZeroTitle resource title and
 * fixed values Tmin 100, Tref 121.11111111111, Z 10 and trefSeconds 60.
 */
using System;
using LORRIRIA.Properties;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class F0SterilizationSingleMathChannel : SterilizationSingleMathChannel
    {
        protected override void SetTitle()
        {
            this.Title = MathChannelRes.SterilizationFZeroTitle;
        }

        protected override void InitializeSterilizationValues()
        {
            this.Tmin = 100;
            this.Tref = 121.11111111111;
            this.Z = 10;
            this.trefSeconds = 60;
        }
    }
}
