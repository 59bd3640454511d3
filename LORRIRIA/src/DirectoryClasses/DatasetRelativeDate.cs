namespace LORRIRIA.DirectoryClasses
{
	/// <summary>
	/// When a dataset started, relative to now, as the explorer groups datasets. The weekdays
	/// (for a start earlier this week) keep DayOfWeek's values, so a DayOfWeek casts to them.
	/// </summary>
	public enum DatasetRelativeDate
	{
		Sunday = 0,
		Monday,
		Tuesday,
		Wednesday,
		Thursday,
		Friday,
		Saturday,
		Today,
		Yesterday,
		LastWeek,
		Older
	}
}
