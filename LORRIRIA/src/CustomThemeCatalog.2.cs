/*
 * Supplies a theme catalog listing four resource dictionaries, each paired with the theme names it
 * serves, for the theming framework to merge. The list is built on the first read of
 * DictionaryReferences and kept in a static field, so every instance and every later read share
 * that one array.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ActiproSoftware.Windows;
using ActiproSoftware.Windows.Themes;

namespace LORRIRIA
{
	public class CustomThemeCatalog : ThemeCatalogBase
	{
		/// <summary>
		/// Shared by all instances and null until the first get builds it. No lock is taken, so two
		/// threads reading first at once may each build an array, and the later assignment wins.
		/// </summary>
		private static IEnumerable<ThemedResourceDictionaryReference> dictionaryReferences;

		public override IEnumerable<ThemedResourceDictionaryReference> DictionaryReferences
		{
			get
			{
				if (dictionaryReferences == null)
				{
					// The base string is the executing assembly's location plus a common suffix,
					// and each of the four references appends its own part to it.
					string locationUriStringBase = ResourceHelper.GetLocationUriStringBase(Assembly.GetExecutingAssembly()) + global::ch.A(-1007743348);
					ThemedResourceDictionaryReference[] references = new ThemedResourceDictionaryReference[4];
					ThemedResourceDictionaryReference reference = new ThemedResourceDictionaryReference();
					reference.LocationUri = new Uri(locationUriStringBase + global::ch.A(-1007743309), UriKind.RelativeOrAbsolute);
					// Each theme name comes from casting an integer to ThemeName and calling
					// ToString. That yields the enum member's name, or the number itself as text
					// for a value that has no member.
					reference.Themes = new string[2]
					{
						((ThemeName)8).ToString(),
						((ThemeName)16).ToString()
					};
					references[0] = reference;
					reference = new ThemedResourceDictionaryReference();
					reference.LocationUri = new Uri(locationUriStringBase + global::ch.A(-1007743265), UriKind.RelativeOrAbsolute);
					reference.Themes = new string[1] { ((ThemeName)7).ToString() };
					references[1] = reference;
					reference = new ThemedResourceDictionaryReference();
					reference.LocationUri = new Uri(locationUriStringBase + global::ch.A(-1007743292), UriKind.RelativeOrAbsolute);
					// The third dictionary serves nine themes, the largest group in the catalog.
					reference.Themes = new string[9]
					{
						((ThemeName)3).ToString(),
						((ThemeName)0).ToString(),
						((ThemeName)5).ToString(),
						((ThemeName)6).ToString(),
						((ThemeName)4).ToString(),
						((ThemeName)25).ToString(),
						((ThemeName)24).ToString(),
						((ThemeName)26).ToString(),
						((ThemeName)27).ToString()
					};
					references[2] = reference;
					reference = new ThemedResourceDictionaryReference();
					reference.LocationUri = new Uri(locationUriStringBase + global::ch.A(-1007743241), UriKind.RelativeOrAbsolute);
					reference.Themes = new string[2]
					{
						((ThemeName)2).ToString(),
						((ThemeName)1).ToString()
					};
					references[3] = reference;
					// Assigned only after all four slots are filled, and later calls return this
					// same array instance.
					dictionaryReferences = references;
				}
				return dictionaryReferences;
			}
		}
	}
}
