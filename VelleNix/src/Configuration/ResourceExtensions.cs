namespace VelleNix.Configuration
{
    /// <summary>
    /// Resource look-ups for parameter descriptions.
    /// </summary>
    internal static class ResourceExtensions
    {
        /// <summary>
        /// Returns the resource text stored under the key, or the key itself when no text is stored.
        /// </summary>
        internal static string RetValRes(this string key)
        {
            string value = Properties.Resources.ResourceManager.GetString(key);
            return string.IsNullOrWhiteSpace(value) ? key : value;
        }
    }
}
