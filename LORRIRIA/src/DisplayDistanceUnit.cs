/*
 * Distance units offered for display, each with a localized name; Centimeters is zero, the enum's
 * default value.
 */
using LORRIRIA.Properties;
using MTCommon;

namespace LORRIRIA
{
	public enum DisplayDistanceUnit
	{
		[LocalizableDescription("Centimeters", typeof(Resources))]
		Centimeters = 0,

		[LocalizableDescription("Millimeters", typeof(Resources))]
		Millimeters,

		[LocalizableDescription("Inches", typeof(Resources))]
		Inches
	}
}
