using System.Globalization;

namespace VelleNix
{
    /// <summary>
    /// Resolver for the hidden strings f.A(id): returns the id as text.
    /// </summary>
    internal static class f
    {
        internal static string A(int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Resolver for the hidden strings h.A(id): returns the id as text.
    /// </summary>
    internal static class h
    {
        internal static string A(int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Resolver for the hidden strings StringHelper.A(id): returns the id as text.
    /// </summary>
    internal static class StringHelper
    {
        internal static string A(int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Resolver for the hidden strings StringTable.Get(id): returns the id as text.
    /// </summary>
    internal static class StringTable
    {
        internal static string Get(int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Resolver for the hidden strings ProtectedStrings.Get(id): returns the id as text.
    /// </summary>
    internal static class ProtectedStrings
    {
        internal static string Get(int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
