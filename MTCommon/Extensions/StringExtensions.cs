using System.Text;

namespace MTCommon.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// True for white space and for the invisible characters that char.IsWhiteSpace lets
        /// through: zero-width space, non-joiner and joiner, word joiner, byte order mark and the
        /// Mongolian vowel separator.
        /// </summary>
        public static bool IsWhiteSpaceExtended(this char c)
        {
            return char.IsWhiteSpace(c)
                || c == '\u200B' || c == '\u200C' || c == '\u200D'
                || c == '\u2060' || c == '\uFEFF' || c == '\u180E';
        }

        /// <summary>
        /// True when the text is not empty and holds only the digits 0-9.
        /// </summary>
        public static bool IsNumber(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            foreach (char c in text)
            {
                if (c < '0' || c > '9')
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The UTF-8 text the bytes hold.
        /// </summary>
        public static string GetString(this byte[] bytes)
        {
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
