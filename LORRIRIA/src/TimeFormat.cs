namespace LORRIRIA
{
	/// <summary>
	/// System is 0, so unset settings follow the system time preference.
	/// </summary>
	public enum TimeFormat
	{
		/// <summary>
		/// Format time based on the user's system time preference.
		/// </summary>
		System = 0,

		/// <summary>
		/// Format time in 24 hour format based on the user's system date.
		/// </summary>
		Force24Hour = 1
	}
}
