using LORRIRIA.Properties;
using MTCommon;

namespace LORRIRIA
{
	/// <summary>
	/// Interval of pulse sent every certain duration of time.
	/// </summary>
	public enum PulseInterval
	{
		/// <summary>
		/// None is 0, so it is the default. Second through Day run from 1 to 4 in increasing
		/// length.
		/// </summary>
		[LocalizableDescription("None", typeof(Resources))]
		None = 0,

		[LocalizableDescription("Second", typeof(Resources))]
		Second = 1,

		[LocalizableDescription("Minute", typeof(Resources))]
		Minute = 2,

		[LocalizableDescription("Hour", typeof(Resources))]
		Hour = 3,

		[LocalizableDescription("Day", typeof(Resources))]
		Day = 4,
	}
}
