/*
 * Wizard model holding a list of rate-setting entries, stored and returned by reference.
 */
using System.Collections.Generic;
using LORRIRIA.Wizards;

internal sealed class WizardEntryModel : WizardInfoModel
{
	private List<RateSettingModel> entries;

	internal List<RateSettingModel> GetEntries()
	{
		return entries;
	}

	internal void SetEntries(List<RateSettingModel> value)
	{
		entries = value;
	}
}
