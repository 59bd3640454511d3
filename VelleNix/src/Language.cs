namespace VelleNix {
	/// <summary>
	/// Contains language values stored in device
	/// </summary>
	public enum Language : int {
		/// <summary>
		/// English language
		/// </summary>
		English = 9,
		/// <summary>
		/// Chinese language
		/// </summary>
		Chinese = 4,
		/// <summary>
		/// Dutch language
		/// </summary>
		Dutch = 19,
		/// <summary>
		/// French language
		/// </summary>
		French = 12,
		/// <summary>
		/// German language
		/// </summary>
		German = 7,
		/// <summary>
		/// Italian language
		/// </summary>
		Italian = 16,
		/// <summary>
		/// Polish language
		/// </summary>
		Polish = 21,
		/// <summary>
		/// Spanish language
		/// </summary>
		Spanish = 10,
		/// <summary>
		/// Swedish language
		/// </summary>
		Swedish = 29
	}
}
