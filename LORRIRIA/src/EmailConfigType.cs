using LORRIRIA.Properties;
using MTCommon;

namespace LORRIRIA
{
	/// <summary>
	/// Configuration type for email settings.
	/// </summary>
	public enum EmailConfigType
	{
		/// <summary>
		/// SMTP type configuration.
		/// </summary>
		[LocalizableDescription("SMTP", typeof(Resources))]
		SMTP = 0,

		/// <summary>
		/// Exchange type configuration.
		/// </summary>
		[LocalizableDescription("Exchange", typeof(Resources))]
		Exchange = 1
	}
}
