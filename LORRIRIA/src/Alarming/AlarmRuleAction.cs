using System.ComponentModel;

namespace LORRIRIA.Alarming
{
	/// <summary>
	/// Actions that can occur when an alarm is triggered.
	/// </summary>
	public enum AlarmRuleAction
	{
		/// <summary>
		/// When an alarm is triggered, a popup notification will be shown to the user.
		/// </summary>
		[Description("Show on-screen notification")]
		Popup,

		/// <summary>
		/// When an alarm is triggered, an email will be sent to the specified email address.
		/// </summary>
		[Description("Send email or text")]
		EmailText,

		/// <summary>
		/// When an alarm is triggered, a program specified by the user will be executed.
		/// </summary>
		[Description("Run program")]
		Execute,

		/// <summary>
		/// When an alarm is triggered, further alarms will be ignored.
		/// </summary>
		[Description("Ignore further alarm rules")]
		IgnoreFurtherRules
	}
}
