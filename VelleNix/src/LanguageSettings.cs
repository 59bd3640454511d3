/*
 * Keeps one process-wide active culture and uses it to look up translated strings from the
 * assembly's embedded "Translations" resources. Setting Language validates the culture, switches
 * the current thread's culture and retargets the generated Translations class, while
 * GetLocalString turns free text into a resource key.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using System.Threading;

namespace VelleNix
{
    public static class LanguageSettings
    {
        /// <summary>
        /// Active culture, read by the Language getter and by every GetLocalString lookup.
        /// </summary>
        private static CultureInfo _rm;
        private static ResourceManager _manager;

        static LanguageSettings()
        {
            // Starts from the culture of whichever thread first touches this class.
            _rm = Thread.CurrentThread.CurrentCulture;
            Assembly a = Assembly.GetExecutingAssembly();
            _manager = new ResourceManager("VelleNix.Properties.Translations", a);
        }

        /// <summary>
        /// Gets or sets the language actively used by the library.
        /// </summary>
        public static Language Language
        {
            get { return (Language)_rm.LCID; }
            set
            {
                if (_rm.LCID != (int)value)
                {
                    // Only LCIDs that the Language enum defines are accepted; others throw before
                    // any state changes.
                    if (!Enum.IsDefined(typeof(Language), (int)value))
                        throw new NotSupportedException(Properties.Translations.LanguageOrSubcultureNotSupported);

                    _rm = CultureInfo.GetCultureInfo((int)value);

                    // Any Chinese culture sets the thread to "zh-CN", while _rm keeps the exact
                    // culture that was chosen.
                    if (_rm.Name.Contains("zh"))
                        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("zh-CN");
                    else
                        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(_rm.Name);

                    Properties.Translations.Culture = _rm;
                }
            }
        }

        internal static string GetLocalString(string pTag)
        {
            // Removes whitespace and the listed punctuation to form the key; for example, "File
            // name:" becomes "Filename".
            string tag = Regex.Replace(pTag, @"[\s , \( \) \- < > \. ? \ \/ \' \: ]", string.Empty);
            string localizedString = _manager.GetString(tag, _rm);

            // Returns the original, unstripped text when there is no translation.
            return string.IsNullOrEmpty(localizedString) ? pTag : localizedString;
        }
    }
}
