/*
 * Graph naming settings: flag bits for the fields a generated name includes, and the naming method
 * itself.
 */
using System;
using LORRIRIA.Properties;
using MTCommon;

namespace LORRIRIA
{
	/// <summary>
	/// Bits combine, e.g. Type | DownloadDate is 9; there is no zero member.
	/// </summary>
	[Flags]
	internal enum GraphNamingInclude
	{
		Type = 0x1,
		Serial = 0x2,
		ID = 0x4,
		DownloadDate = 0x8
	}

	internal enum GraphNamingMethod
	{
		[LocalizableDescription("None", typeof(Resources))]
		None = 0,

		[LocalizableDescription("Prompt", typeof(Resources))]
		Prompt = 1,

		[LocalizableDescription("Automatic", typeof(Resources))]
		Automatic = 2
	}
}
