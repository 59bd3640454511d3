/*
 * Specializes SterilizationSingleMathChannel with the SterilizationFDTitle resource title and
 * fixed values Tmin 100, Tref 250, Z 46.4 and trefSeconds 60.
 */
using System;
using LORRIRIA.Properties;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class FdSterilizationSingleMathChannel : SterilizationSingleMathChannel
    {
        protected override void SetTitle()
        {
            this.Title = MathChannelRes.SterilizationFDTitle;
        }

        protected override void InitializeSterilizationValues()
        {
            this.Tmin = 100;
            this.Tref = 250;
            this.Z = 46.4;
            this.trefSeconds = 60;
        }
    }
}
