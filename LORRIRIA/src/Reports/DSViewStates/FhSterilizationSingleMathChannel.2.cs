/*
 * Defines the Fh variant of the single-channel sterilization calculation. It declares no fields
 * and overrides only the title and parameter hooks of SterilizationSingleMathChannel.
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
    public class FhSterilizationSingleMathChannel : SterilizationSingleMathChannel
    {
        protected override void SetTitle()
        {
            Title = "Fh";
        }

        /// <summary>
        /// Tref of 170 and Z of 20 set this variant apart; Tmin of 100 and trefSeconds of 60 match
        /// the other two variants.
        /// </summary>
        protected override void InitializeSterilizationValues()
        {
            Tmin = 100;
            Tref = 170;
            Z = 20;
            trefSeconds = 60;
        }

    }
}
