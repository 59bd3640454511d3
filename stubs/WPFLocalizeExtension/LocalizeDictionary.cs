// Stand-in for WPFLocalizeExtension (LocalizeDictionary, ResxLocalizationProvider, LocExtension, FELoc),
// which no registry here serves. Setting LocalizeDictionary.Instance.Culture sets the current thread's
// culture and UI culture and raises PropertyChanged("Culture") and then ("Language"), the name the main
// window listens for; a lookup reads the named assembly's own .resx through a ResourceManager in that culture.
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://wpflocalizeextension.codeplex.com", "WPFLocalizeExtension.Engine")]
[assembly: XmlnsDefinition("http://wpflocalizeextension.codeplex.com", "WPFLocalizeExtension.Extensions")]
[assembly: XmlnsDefinition("http://wpflocalizeextension.codeplex.com", "WPFLocalizeExtension.Providers")]
[assembly: XmlnsPrefix("http://wpflocalizeextension.codeplex.com", "lex")]

namespace WPFLocalizeExtension.Engine
{
    public sealed class LocalizeDictionary : INotifyPropertyChanged
    {
        private static readonly LocalizeDictionary instance = new LocalizeDictionary();

        private CultureInfo culture = Thread.CurrentThread.CurrentUICulture;

        private LocalizeDictionary()
        {
        }

        public static LocalizeDictionary Instance => instance;

        public static CultureInfo CurrentCulture => Instance.Culture;

        public event PropertyChangedEventHandler PropertyChanged;

        public CultureInfo Culture
        {
            get => culture;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                if (Equals(culture, value))
                {
                    return;
                }
                culture = value;
                Thread.CurrentThread.CurrentCulture = value;
                Thread.CurrentThread.CurrentUICulture = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Culture)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Language"));
            }
        }

        /// <summary>
        /// Reads key from the .resx named dictionary in the assembly named assembly, in the current culture.
        /// Null when the assembly, the dictionary or the key can't be found.
        /// </summary>
        internal static string GetLocalizedString(string assembly, string dictionary, string key)
        {
            ResourceManager manager = ResourceManagers.Get(assembly, dictionary);
            return manager?.GetString(key, Instance.Culture);
        }
    }

    internal static class ResourceManagers
    {
        private static readonly ConcurrentDictionary<string, ResourceManager> cache = new ConcurrentDictionary<string, ResourceManager>();

        internal static ResourceManager Get(string assemblyName, string dictionary)
        {
            if (string.IsNullOrEmpty(assemblyName) || string.IsNullOrEmpty(dictionary))
            {
                return null;
            }
            return cache.GetOrAdd(assemblyName + ":" + dictionary, _ => Find(assemblyName, dictionary));
        }

        private static ResourceManager Find(string assemblyName, string dictionary)
        {
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName);
            if (assembly == null)
            {
                try
                {
                    assembly = Assembly.Load(new AssemblyName(assemblyName));
                }
                catch (Exception ex) when (ex is System.IO.IOException || ex is BadImageFormatException)
                {
                    return null;
                }
            }
            const string suffix = ".resources";
            string resource = assembly.GetManifestResourceNames().FirstOrDefault(
                n => n.EndsWith("." + dictionary + suffix, StringComparison.Ordinal) || n == dictionary + suffix);
            return resource == null ? null : new ResourceManager(resource.Substring(0, resource.Length - suffix.Length), assembly);
        }
    }
}
