using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace VelleNix
{
    /// <summary>
    /// Resource Manager for the current device library.
    /// </summary>
    internal class CustomResourceManager : ResourceManager
    {
        /// <summary>
        /// Contains neutral resource language.
        /// </summary>
        private CultureInfo _neutralResourcesCulture;

        /// <inheritdoc />
        protected override ResourceSet InternalGetResourceSet(CultureInfo culture, bool createIfNotExists, bool tryParents)
        {
            // The base class's private cache is read by reflection so sets loaded here are shared
            // with it; if the field is renamed this returns null and the next line throws.
            Dictionary<string, ResourceSet> localResourceSets = typeof(ResourceManager).GetField("ResourceSets",
                BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this) as Dictionary<string, ResourceSet>;

            ResourceSet rs = null;
            // A set already cached under this culture name is returned without touching the
            // manifest.
            if (localResourceSets.TryGetValue(culture.Name, out rs))
                return rs;

            Stream stream = null;
            string resourceFileName = null;

            // The neutral language is looked up once and kept for later calls.
            if (_neutralResourcesCulture == null)
                _neutralResourcesCulture = ResourceManager.GetNeutralResourcesLanguage(MainAssembly);

            string[] manifestResourceNames = MainAssembly.GetManifestResourceNames();
            do
            {
                // The neutral culture's resources live in the main file, so it is mapped to the
                // invariant culture whose file name has no culture part.
                if (_neutralResourcesCulture.Equals(culture))
                    culture = CultureInfo.InvariantCulture;

                // Get the resource file name for this culture
                resourceFileName = GetResourceFileName(culture);

                // Check that the resource assembly manifest contains this resource file
                if (manifestResourceNames.Contains(resourceFileName))
                    break;

                // Attempt to get the parent culture
                culture = culture.Parent;

            } while (!_neutralResourcesCulture.Equals(culture));

            // Attempt to open a stream to this resource
            stream = MainAssembly.GetManifestResourceStream(resourceFileName);
            // When the loop ran out of cultures without a match, the last tried name may be absent
            // and the stream null, so the base lookup takes over.
            if (stream != null)
            {
                rs = new ResourceSet(stream);

                // Add the resource set locally
                AddResourceSet(localResourceSets, culture.Name, ref rs);
            }
            else
            {
                // Default to the base implementation to initialize teh ResourceSet
                rs = base.InternalGetResourceSet(culture, createIfNotExists, tryParents);
            }

            return rs;
        }

        /// <summary>
        /// Adds a resource set to the internal resource set dictionary.
        /// </summary>
        /// <param name="localResourceSets">The dictionary of resource sets by culture name.</param>
        /// <param name="cultureName">The culture name to store the resource set under.</param>
        /// <param name="resourceSet">The resource set to add; replaced by the stored one if one already exists.</param>
        private static void AddResourceSet(Dictionary<string, ResourceSet> localResourceSets, string cultureName, ref ResourceSet resourceSet)
        {
            lock (localResourceSets)
            {
                // Another thread may have stored a set for this name meanwhile; the stored one
                // wins and the caller gets it back through ref.
                if (localResourceSets.TryGetValue(cultureName, out ResourceSet rs))
                {
                    if (rs == resourceSet)
                        return;
                    
                    // Dispose the new one if it is not already stored
                    if (!localResourceSets.ContainsValue(resourceSet))
                        resourceSet.Dispose();

                    resourceSet = rs;
                }
                else
                    localResourceSets.Add(cultureName, resourceSet);
            }
        }

        /// <inheritdoc />
        protected override string GetResourceFileName(CultureInfo culture)
        {
            string resource = base.GetResourceFileName(culture);

            // What is left after removing the base name and extension is the culture part, for
            // example ".de-DE".
            string badStr = resource.Replace(BaseName, string.Empty)
                .Replace(".resources", string.Empty);

            if (!string.IsNullOrWhiteSpace(badStr))
            {
                // Dots in the culture part become underscores, so ".de-DE" becomes "_de-DE" to
                // match the names embedded in the assembly.
                string goodStr = badStr.Replace('.', '_');
                resource = resource.Replace(badStr, goodStr);
            }

            return resource;
        }
    }
}
