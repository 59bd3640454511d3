namespace LORRIRIA
{
	public static class Common
	{
		/// <summary>
		/// Display text for fields that don't apply. NoValue below is the dash alternative.
		/// </summary>
		public const string NotApplicable = "N/A";

		/// <summary>
		/// Display string used when a type of value (e.g. Dew Point) is not applicable/available.
		/// </summary>
		public const string NoValue = "-";
	}
}
