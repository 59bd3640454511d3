// Stand-in for Actipro Themes (ActiproSoftware.Windows.Themes: ThemeManager, ThemeCatalogBase,
// ThemedResourceDictionaryReference, ThemeName, Theme), which no registry here serves. ThemeManager keeps the
// current theme, the registered catalogs and the automatic themes; on a theme change it puts the
// catalogs' dictionaries for that theme into the application's resources.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ActiproSoftware.Windows.Themes
{
    /// <summary>The built-in theme numbers the program names by value.</summary>
    public enum ThemeName
    {
        MetroLight = 0,
        Office2010Black = 1,
        Office2010Blue = 2,
        MetroDark = 3,
        MetroWhite = 4,
        Office2013White = 5,
        Office2013LightGray = 6,
        AeroNormalColor = 7,
        LunaNormalColor = 8,
        LunaHomestead = 16,
        Office2013DarkGray = 24,
        OfficeColorfulBlue = 25,
        OfficeColorfulGreen = 26,
        OfficeColorfulTeal = 27,
    }

    /// <summary>A named theme; ThemeManager.CurrentTheme takes its Name.</summary>
    public sealed class Theme
    {
        private Theme(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public static Theme VS2008Auto { get; } = new Theme(nameof(VS2008Auto));

        public static Theme MetroBlack { get; } = new Theme(nameof(MetroBlack));

        public static Theme MetroDark { get; } = new Theme(nameof(MetroDark));

        public static Theme MetroLight { get; } = new Theme(nameof(MetroLight));

        public static Theme MetroWhite { get; } = new Theme(nameof(MetroWhite));

        public static Theme HighContrast { get; } = new Theme(nameof(HighContrast));

        public static Theme AccentBlue { get; } = new Theme(nameof(AccentBlue));

        public static Theme AccentCyan { get; } = new Theme(nameof(AccentCyan));

        public static Theme AccentGreen { get; } = new Theme(nameof(AccentGreen));

        public static Theme AccentOrange { get; } = new Theme(nameof(AccentOrange));

        public static Theme AccentPurple { get; } = new Theme(nameof(AccentPurple));

        public static Theme AccentRed { get; } = new Theme(nameof(AccentRed));

        public static Theme AccentIndigo { get; } = new Theme(nameof(AccentIndigo));

        public override string ToString() => Name;
    }

    public class ThemedResourceDictionaryReference
    {
        public Uri LocationUri { get; set; }

        public IEnumerable<string> Themes { get; set; }
    }

    public abstract class ThemeCatalogBase
    {
        public abstract IEnumerable<ThemedResourceDictionaryReference> DictionaryReferences { get; }
    }

    public static class ThemeManager
    {
        public static readonly DependencyProperty ThemeProperty = DependencyProperty.RegisterAttached(
            "Theme", typeof(string), typeof(ThemeManager), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, OnThemeChanged));

        private static readonly Dictionary<string, ThemeCatalogBase> catalogs = new Dictionary<string, ThemeCatalogBase>();
        private static readonly List<ResourceDictionary> applied = new List<ResourceDictionary>();
        private static string currentTheme;
        private static string[] automaticThemes;

        public static event EventHandler CurrentThemeChanged;

        /// <summary>
        /// Only stored in this stub; in Actipro, turning it on also themes the native WPF controls.
        /// </summary>
        public static bool AreNativeThemesEnabled { get; set; }

        public static string CurrentTheme
        {
            get => currentTheme;
            set
            {
                if (currentTheme == value)
                {
                    return;
                }
                currentTheme = value;
                Apply(Application.Current?.Resources, value, applied);
                CurrentThemeChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        public static bool HasAutomaticThemes => automaticThemes != null;

        /// <summary>The themes used for the "Auto" setting: normal, dark and high contrast.</summary>
        public static void RegisterAutomaticThemes(string normalTheme, string darkTheme, string highContrastTheme)
        {
            automaticThemes = new[] { normalTheme, darkTheme, highContrastTheme };
        }

        public static void UnregisterAutomaticThemes()
        {
            automaticThemes = null;
        }

        public static void RegisterThemeCatalog(string name, ThemeCatalogBase catalog)
        {
            catalogs[name] = catalog ?? throw new ArgumentNullException(nameof(catalog));
        }

        public static string GetTheme(DependencyObject obj) => (string)obj.GetValue(ThemeProperty);

        public static void SetTheme(DependencyObject obj, string value) => obj.SetValue(ThemeProperty, value);

        private static void OnThemeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement element && e.Property == ThemeProperty && ReferenceEquals(element.ReadLocalValue(ThemeProperty), e.NewValue))
            {
                var own = element.Resources.MergedDictionaries.Where(r => r is ThemeDictionary).ToList();
                Apply(element.Resources, (string)e.NewValue, own);
            }
        }

        private static string Resolve(string theme)
        {
            // The dark theme registered for Auto is never chosen in this stub: Auto gives the high
            // contrast theme or else the normal one. Actipro also follows the system's dark app
            // mode.
            if (theme == "Auto" && automaticThemes != null)
            {
                if (SystemParameters.HighContrast)
                {
                    return automaticThemes[2];
                }
                return automaticThemes[0];
            }
            return theme;
        }

        private static void Apply(ResourceDictionary target, string theme, List<ResourceDictionary> previous)
        {
            if (target == null)
            {
                return;
            }
            foreach (ResourceDictionary old in previous)
            {
                target.MergedDictionaries.Remove(old);
            }
            previous.Clear();
            string resolved = Resolve(theme);
            foreach (ThemeCatalogBase catalog in catalogs.Values)
            {
                foreach (ThemedResourceDictionaryReference reference in catalog.DictionaryReferences)
                {
                    if (reference?.LocationUri != null && reference.Themes != null && reference.Themes.Contains(resolved))
                    {
                        var dictionary = new ThemeDictionary { Source = reference.LocationUri };
                        target.MergedDictionaries.Add(dictionary);
                        previous.Add(dictionary);
                    }
                }
            }
        }

        private sealed class ThemeDictionary : ResourceDictionary
        {
        }
    }
}
