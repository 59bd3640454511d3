using LORRIRIA.Properties;
using MTCommon;

namespace LORRIRIA.Alarming
{
	/// <summary>
	/// Thresholds that must be met for an alarm to trigger.
	/// </summary>
	public enum AlarmRuleThreshold
	{
		/// <summary>
		/// The current reading should be above the set threshold.
		/// </summary>
		[LocalizableDescription("AboveLowercase", typeof(Resources))]
		Above,

		/// <summary>
		/// The current reading should be below the set threshold.
		/// </summary>
		[LocalizableDescription("BelowLowercase", typeof(Resources))]
		Below,

		/// <summary>
		/// The current reading should be above or below the value at a set time, depending on the specified Threshold Change Options.
		/// </summary>
		[LocalizableDescription("ChangesByLowercase", typeof(Resources))]
		ChangesBy
	}
}
