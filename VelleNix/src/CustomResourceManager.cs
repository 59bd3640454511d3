/*
 * Loads culture-specific resource sets that are embedded in the main assembly under escaped names.
 * It shares the base class's private cache, so a set it loads is also visible to the base lookup.
 * The lookup walks from the requested culture up through its parent cultures to find an embedded
 * file. If none is found, it falls back to the standard lookup.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace VelleNix
{
    /// <summary>
    /// A resource manager that loads culture specific resource sets embedded in the main assembly,
    /// whose culture part of the file name uses underscores instead of dots.
    /// </summary>
    internal class CustomResourceManager : ResourceManager
    {
        /// <summary> Name of the base class field that caches the loaded resource sets. </summary>
        private const string ResourceSetsFieldName = "_resourceSets";

        /// <summary> Suffix that is stripped from a resource file name to find its culture part. </summary>
        private const string ResourceFileSuffix = ".resources";

        private CultureInfo m_neutralCulture;

        internal CustomResourceManager(string baseName, Assembly assembly)
            : base(baseName, assembly)
        {
        }

        protected override ResourceSet InternalGetResourceSet(CultureInfo culture, bool createIfNotExists, bool tryParents)
        {
            // Reflection gives access to the base class's private cache dictionary, so later calls
            // find the sets stored here.
            var resourceSets = typeof(ResourceManager)
                .GetField(ResourceSetsFieldName, BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(this) as Dictionary<string, ResourceSet>;

            ResourceSet resourceSet = null;
            if (resourceSets.TryGetValue(culture.Name, out resourceSet))
            {
                return resourceSet;
            }

            if (m_neutralCulture == null)
            {
                m_neutralCulture = GetNeutralResourcesLanguage(MainAssembly);
            }

            string[] resourceNames = MainAssembly.GetManifestResourceNames();
            string resourceFileName = null;
            // Walks from the requested culture up through its parents. A request for the neutral
            // culture itself uses the invariant file name, which has no culture part. With a
            // neutral culture of en, a request for de-AT tries de-AT, then de, then the invariant
            // name.
            do
            {
                if (m_neutralCulture.Equals(culture))
                {
                    culture = CultureInfo.InvariantCulture;
                }
                resourceFileName = GetResourceFileName(culture);
                if (resourceNames.Contains(resourceFileName))
                {
                    break;
                }
                culture = culture.Parent;
            } while (!m_neutralCulture.Equals(culture));

            // If no embedded name matched, the stream is null and the base class's lookup runs
            // instead.
            Stream resourceStream = MainAssembly.GetManifestResourceStream(resourceFileName);
            if (resourceStream != null)
            {
                resourceSet = new ResourceSet(resourceStream);
                // The set is cached under the culture whose file was found, which may be a parent
                // of the culture that was requested.
                AddResourceSet(resourceSets, culture.Name, ref resourceSet);
            }
            else
            {
                resourceSet = base.InternalGetResourceSet(culture, createIfNotExists, tryParents);
            }
            return resourceSet;
        }

        /// <summary>
        /// Under a lock, keeps one set per culture name. If another set is already stored, the new
        /// one is disposed unless it is cached under another key, and the ref argument is switched
        /// to the stored set.
        /// </summary>
        private static void AddResourceSet(Dictionary<string, ResourceSet> resourceSets, string cultureName, ref ResourceSet resourceSet)
        {
            lock (resourceSets)
            {
                ResourceSet existingSet;
                if (resourceSets.TryGetValue(cultureName, out existingSet))
                {
                    if (!ReferenceEquals(existingSet, resourceSet))
                    {
                        if (!resourceSets.ContainsValue(resourceSet))
                        {
                            resourceSet.Dispose();
                        }
                        resourceSet = existingSet;
                    }
                }
                else
                {
                    resourceSets.Add(cultureName, resourceSet);
                }
            }
        }

        /// <summary>
        /// Turns the dots in the culture part, including its leading dot, into underscores. For
        /// example, App.Strings.de-DE.resources becomes App.Strings_de-DE.resources.
        /// </summary>
        protected override string GetResourceFileName(CultureInfo culture)
        {
            string fileName = base.GetResourceFileName(culture);
            string culturePart = fileName.Replace(BaseName, string.Empty).Replace(ResourceFileSuffix, string.Empty);
            if (!string.IsNullOrWhiteSpace(culturePart))
            {
                string escapedCulturePart = culturePart.Replace('.', '_');
                fileName = fileName.Replace(culturePart, escapedCulturePart);
            }
            return fileName;
        }
    }
}
