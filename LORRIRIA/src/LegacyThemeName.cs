/*
 * Theme names tied to fixed numeric codes that are not contiguous.
 */
namespace LORRIRIA
{
	internal enum LegacyThemeName
	{
		HighContrast = 0x02,
		MetroDark = 0x07,
		MetroLight = 0x08,
		MetroWhite = 0x10
	}
}
