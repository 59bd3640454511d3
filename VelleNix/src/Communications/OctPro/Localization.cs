using System.Globalization;

namespace VelleNix.Communications.OctPro
{
    /// <summary>
    /// Cultures the OctPro texts are formatted in, whatever the user's culture.
    /// </summary>
    internal static class Localization
    {
        /// <summary>
        /// United States English: digits without local formatting.
        /// </summary>
        internal static readonly CultureInfo USCulture = CultureInfo.GetCultureInfo("en-US");
    }
}
