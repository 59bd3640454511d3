namespace LORRIRIA.Alarming
{
	/// <summary>
	/// FirstTime is implicitly 0, so it is the default. Only Custom depends on a time unit.
	/// </summary>
	public enum AlarmActionFrequency
	{
		/// <summary>
		/// The alarm action will be performed every time the alarm triggers.
		/// </summary>
		FirstTime,

		/// <summary>
		/// The alarm action will be performed every time a time defined by a time unit has passed.
		/// Ex: If the time unit is 2 hours and the action is the popup, the popup will only notify every time that
		/// 2 hours or more pass.
		/// </summary>
		Custom
	}
}
