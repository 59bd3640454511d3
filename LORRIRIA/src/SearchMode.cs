namespace LORRIRIA
{
	/// <summary>
	/// Instant is implicitly 0, so it is the default mode.
	/// </summary>
	public enum SearchMode
	{
		/// <summary>
		/// Searching will be performed as the user types.
		/// </summary>
		Instant,

		/// <summary>
		/// Searching will be performed when the user presses Enter.
		/// </summary>
		Delayed
	}
}
