/*
 * Flags that choose which device fields a search matches on, each with a localized description.
 */
using System;
using LORRIRIA.Properties;
using MTCommon;

namespace LORRIRIA
{
	/// <summary>
	/// Values are powers of two so they combine, e.g. ID | Type is 5; None (0) means no preference.
	/// </summary>
	[Flags]
	public enum DeviceSearchOptions
	{
		[LocalizableDescription("NoPreference", typeof(Resources))]
		None = 0,

        [LocalizableDescription("DeviceID", typeof(Resources))]
		ID = 1,

		[LocalizableDescription("SerialNo", typeof(Resources))]
		Serial = 2,

		[LocalizableDescription("Model", typeof(Resources))]
		Type = 4
	}
}
