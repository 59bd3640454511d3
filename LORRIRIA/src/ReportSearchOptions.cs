/*
 * Flags that choose which report fields a search matches: Title, Comment, or both (3); None means
 * no preference.
 */
using System;
using LORRIRIA.Properties;
using MTCommon;

namespace LORRIRIA
{
	[Flags]
	public enum ReportSearchOptions
	{
		[LocalizableDescription("NoPreference", typeof(Resources))]
		None = 0,

		[LocalizableDescription("Title", typeof(Resources))]
		Title = 1,

		[LocalizableDescription("Comment", typeof(Resources))]
		Comment = 2,
	}
}
