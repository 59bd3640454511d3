using System.Globalization;

/// <summary>
/// Resolver of the program's hidden strings (<c>global::StringResolver.GetString(id)</c>). The strings
/// are not decoded here: each id resolves to its own number as text.
/// </summary>
public static class StringResolver
{
    public static string GetString(int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }
}
