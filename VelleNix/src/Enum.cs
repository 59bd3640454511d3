/*
 * Wraps System.Enum.Parse for type T. A parsed value comes back through result with true, while
 * any exception yields default(T) and false.
 */
namespace VelleNix
{
    internal static class Enum<T>
    {
        internal static bool TryParse(string value, bool ignoreCase, out T result)
        {
            try
            {
                result = (T) System.Enum.Parse(typeof(T), value, ignoreCase);
                return true;
            }
            catch
            {
                result = default(T);
                return false;
            }
        }
    }
}
