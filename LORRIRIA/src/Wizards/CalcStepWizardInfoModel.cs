/*
 * Wizard model that adds a list of rate settings for display units to WizardInfoModel; the list
 * stays null until set.
 */
using System.Collections.Generic;

namespace LORRIRIA.Wizards
{
    /// <summary>
    /// Model the wizard needs
    /// </summary>
    internal sealed class CalcStepWizardInfoModel : WizardInfoModel
    {
        private List<RateSettingModel> _displayUnits;

        internal List<RateSettingModel> DisplayUnits
        {
            get { return _displayUnits; }
            set { _displayUnits = value; }
        }
    }

}
