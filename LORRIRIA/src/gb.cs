using System.Globalization;

/// <summary>
/// Resolver of the program's hidden strings (<c>global::gb.A(id)</c>). The strings are not decoded
/// here: each id resolves to its own number as text.
/// </summary>
internal static class gb
{
    public static string A(long id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }
}
