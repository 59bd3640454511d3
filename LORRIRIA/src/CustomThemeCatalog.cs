/*
 * Tells the Actipro theme system which themed resource dictionaries this assembly ships and which
 * theme names each one provides. The list is built the first time DictionaryReferences is read,
 * kept in a static field, and handed back unchanged on every later read by any instance. Each
 * entry pairs one XAML dictionary under the assembly's Themes folder with the theme names it
 * serves. Some names are written out literally; the others are looked up through StringResolver
 * while the list is being built. The constants give a default theme name and the prefixes that the
 * Office 2013 colour names begin with.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;

using ActiproSoftware.Windows.Themes;
using ActiproSoftware.Windows;

namespace LORRIRIA
{
    /// <summary>
    /// This class defines a ThemeCatalog implementation that lists the themed
    /// resource dictionaries shipped in this assembly together with the theme
    /// names each of them provides.
    /// </summary>    
    public class CustomThemeCatalog : ThemeCatalogBase
    {
        #region Constants
        /// <summary>
        /// "Light" is also the first name in the Office 2013 entry, so this default resolves to
        /// that dictionary.
        /// </summary>
        public const string DefaultThemeName                              = "Light";
        /// <summary>
        /// Office 2013 names such as "OfficeColorfulGreen" and "OfficeWhiteOrange" begin with these
        /// two prefixes, followed by an accent colour.
        /// </summary>
        public const string MetroLightAccentPrefix                        = "OfficeColorful";
        public const string MetroWhiteAccentPrefix                        = "OfficeWhite";
        public const string SystemAutomaticSwitching                      = "System";
        #endregion Constants

        #region Data
        //Keep the same list and instance for all instances created
        private static IEnumerable<ThemedResourceDictionaryReference> dictionaryReferences = null;
        #endregion Data

        #region Properties
        /// <summary>
        /// Gets the themed resource dictionaries located in the Themes folder of the executing assembly.
        /// </summary>
        public override IEnumerable<ThemedResourceDictionaryReference> DictionaryReferences
        {
            // The first read pays the cost of building the list; every later read only returns the
            // stored reference.
            get
            {
                // The field is static, so a second catalog instance sees the list that the first
                // one already built and does not create another.
                if (dictionaryReferences == null)
                {
                    // The base comes from the assembly's resource location with "Themes/"
                    // appended, and each entry adds its own subfolder and file name. For example,
                    // the first entry ends in "Themes/Office2013/Office2013Themes.xaml".
                    string baseUri = ResourceHelper.GetLocationUriStringBase(Assembly.GetExecutingAssembly()) + @"Themes/";
                    // The array holds seven references, one per dictionary, in the order they are
                    // listed here.
                    dictionaryReferences = new ThemedResourceDictionaryReference[]
                    {
                        new ThemedResourceDictionaryReference
                        {
                            // RelativeOrAbsolute lets the Uri accept the combined string whether
                            // the assembly base is relative or absolute.
                            LocationUri = new Uri(baseUri + @"Office2013/Office2013Themes.xaml", UriKind.RelativeOrAbsolute),
                            Themes = new string[] { "Light", "LightSilver", "LightDarkGray", "LightBlue",
                                                    "OfficeColorfulGreen", "OfficeColorfulTeal", "OfficeColorfulPurple",
                                                    "OfficeColorfulOrange", "OfficeColorfulRed", "OfficeColorfulPink", "OfficeWhiteGreen",
                                                    "OfficeWhitePurple", "OfficeWhiteOrange"
                            }
                        },
                        new ThemedResourceDictionaryReference
                        {
                            LocationUri = new Uri(baseUri + @"OfficeBrazil/OfficeBrazilThemes.xaml", UriKind.RelativeOrAbsolute),
                            Themes = new string[] { StringResolver.GetString(1311465327), StringResolver.GetString(1311465351),
                                                    StringResolver.GetString(1311465405), StringResolver.GetString(1311465429),
                                                    StringResolver.GetString(1311465419), StringResolver.GetString(1311465443),
                                                    StringResolver.GetString(1311464984)
                            }
                        },
                        new ThemedResourceDictionaryReference
                        {
                            LocationUri = new Uri(baseUri + @"Office2010/Office2010.xaml", UriKind.RelativeOrAbsolute),
                            Themes = new string[] { StringResolver.GetString(1311465041), StringResolver.GetString(1311465028) }
                        },
                        new ThemedResourceDictionaryReference
                        {
                            LocationUri = new Uri(baseUri + @"Metro/Metro.xaml", UriKind.RelativeOrAbsolute),
                            Themes = new string[] { StringResolver.GetString(1311471920) }
                        },
                        new ThemedResourceDictionaryReference
                        {
                            LocationUri = new Uri(baseUri + @"Standard/Standard.xaml", UriKind.RelativeOrAbsolute),
                            Themes = new string[] { "Standard" }
                        },
                        new ThemedResourceDictionaryReference
                        {
                            LocationUri = new Uri(baseUri + @"Office/Office.xaml", UriKind.RelativeOrAbsolute),
                            Themes = new string[] { StringResolver.GetString(1311465133), StringResolver.GetString(1311465155),
                                                    StringResolver.GetString(1311465209), StringResolver.GetString(1311465196) }
                        },
                        new ThemedResourceDictionaryReference
                        {
                            LocationUri = new Uri(baseUri + @"Jet/Jet.xaml", UriKind.RelativeOrAbsolute),
                            Themes = new string[] { "Jet" }
                        },
                    };
                }
                // Callers get the same array instance on every read.
                return dictionaryReferences;
            }
        }
        #endregion Properties
    }
}
