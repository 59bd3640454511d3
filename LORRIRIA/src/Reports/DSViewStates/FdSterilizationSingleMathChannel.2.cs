/*
 * Defines the sterilization variant titled F₀1/2T=121.1. Like the F₀ and Fh variants, it declares
 * no fields and only overrides the title and parameter hooks of SterilizationSingleMathChannel.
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
    public class FdSterilizationSingleMathChannel : SterilizationSingleMathChannel
    {
        protected override void SetTitle()
        {
            Title = "F₀1/2T=121.1";
        }

        /// <summary>
        /// Only Tref (250) and Z (46.4) differ from the F₀ variant; Tmin and trefSeconds keep the
        /// same values.
        /// </summary>
        protected override void InitializeSterilizationValues()
        {
            Tmin = 100;
            Tref = 250;
            Z = 46.4;
            trefSeconds = 60;
        }
    }
}
