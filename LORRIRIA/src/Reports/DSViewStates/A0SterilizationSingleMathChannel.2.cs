/*
 * Supplies the fixed A0 sterilization parameters and builds the channel title from them, both as
 * overrides of the base sterilization channel's hooks.
 */
using System;
using VelleNix;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class A0SterilizationSingleMathChannel : SterilizationSingleMathChannel
    {
        
        protected override void SetTitle()
        {
            // Two spaces separate the code from the parenthesised reference time, reference
            // temperature and units.
            Title = $"{Sterilization.SterilizationConstants.A0_STERILIZATION_CODE}  ({trefSeconds:D0}.{Tref}{Sterilization.SterilizationConstants.A0_STERILIZATION_TEMP_UNITS})";
        }


        protected override void InitializeSterilizationValues()
        {
            Tmin = 65d;
            Tref = 80d;
            Z = 10d;
            trefSeconds = 600;
        }
    }
}
