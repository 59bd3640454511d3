/*
 * Defines the F₀ variant of the single-channel sterilization calculation. It declares no fields
 * and only overrides two hooks of SterilizationSingleMathChannel.
 */
using VelleNix;
using VelleNix.Units;
using MTCommon;
using MTCommon.Controls;
using ObdaLio;
using ObdaLio.Windows;
using LORRIRIA.Reports.LocalizationStrings;
using LORRIRIA.Reports.Data;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.DSViewStates.Wizards;
using Newtonsoft.Json;
using System;
using System.Data.Entity;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Forms;

namespace LORRIRIA.Reports.DSViewStates
{
    [Serializable]
    public class F0SterilizationSingleMathChannel : SterilizationSingleMathChannel
    {
        protected override void SetTitle()
        {
            Title = "F₀";
        }

        /// <summary>
        /// Sets all four inherited parameters: Tmin, Tref, Z and trefSeconds. Tref keeps eleven
        /// decimal places instead of being rounded to 121.1.
        /// </summary>
        protected override void InitializeSterilizationValues()
        {
            Tmin = 100;
            Tref = 121.11111111111;
            Z = 10;
            trefSeconds = 60;
        }
    }
}
