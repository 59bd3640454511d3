using Microsoft.Win32;
using System;
using System.Configuration;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace LORRIRIA
{
    /// <summary>
    /// Start-up and general helpers: date and time formats, the default configuration, file
    /// permissions, registry lookups, elevation and the visual tree.
    /// </summary>
    public static class Helpers
    {
        private const string SettingsSectionName = "userSettings/LORRIRIA.Properties.Settings";

        private static Lazy<bool> isNetworkInternal = new Lazy<bool>(() =>
        {
            try
            {
                return Directory.Exists(GetUNCPath(LORRIRIA.Properties.Settings.Default.ServiceLogPath));
            }
            catch
            {
                return false;
            }
        });

        #region Modes
        /// <summary>
        /// Mirrors MainWindow.IsAdvancedModeEnabled for code that has no window at hand.
        /// </summary>
        public static bool IsAdvancedModeEnabled { get; set; }

        /// <summary>
        /// Mirrors MainWindow.IsTechSupportModeEnabled for code that has no window at hand.
        /// </summary>
        public static bool IsTechSupportModeEnabled { get; set; }
        #endregion

        #region Date and time formats
        /// <summary>
        /// Short date pattern of the current culture, e.g. M/d/yyyy for en-US.
        /// </summary>
        public static string GetShortDateFormat()
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
        }

        /// <summary>
        /// Short time pattern of the current culture, e.g. h:mm tt for en-US.
        /// </summary>
        public static string GetShortTimeFormat()
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
        }

        /// <summary>
        /// Long time pattern (with seconds) of the current culture, e.g. h:mm:ss tt for en-US.
        /// </summary>
        public static string GetTimeFormat()
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
        }

        /// <summary>
        /// Time of day of a horizontal axis value, which holds DateTime ticks, in the long time
        /// pattern.
        /// </summary>
        public static string GetTimeFormat(double ticks)
        {
            return new DateTime((long)ticks).ToString(GetTimeFormat(), CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Short date and long time patterns of the current culture, separated by a space.
        /// </summary>
        public static string GetDateTimeFormat()
        {
            return GetShortDateFormat() + " " + GetTimeFormat();
        }

        /// <summary>
        /// The user's regional format culture from Windows, which the interface language does not
        /// change.
        /// </summary>
        public static CultureInfo SystemCulture
        {
            get
            {
                try
                {
                    return new CultureInfo(GetUserDefaultLCID(), true);
                }
                catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException || ex is CultureNotFoundException)
                {
                    return CultureInfo.InstalledUICulture;
                }
            }
        }
        #endregion

        #region Configuration
        /// <summary>
        /// Reads a setting's value from the application's own configuration file (the defaults
        /// shipped with the program), not from the user's migrated settings.
        /// </summary>
        public static bool TryGetDefaultConfigValue(string settingName, out string value)
        {
            value = null;
            try
            {
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                var section = config.GetSection(SettingsSectionName) as ClientSettingsSection;
                var element = section?.Settings.Get(settingName);
                if (element?.Value?.ValueXml == null)
                {
                    return false;
                }

                value = element.Value.ValueXml.InnerText;
                return true;
            }
            catch (ConfigurationErrorsException)
            {
                return false;
            }
        }

        /// <summary>
        /// A machine.config holding a second, empty DbProviderFactories element stops every data
        /// provider from loading. When the provider table can't be read, the empty duplicates are
        /// removed (this needs write access to machine.config; without it nothing changes).
        /// </summary>
        public static void FixMachineConfig()
        {
            try
            {
                DbProviderFactories.GetFactoryClasses();
                return;
            }
            catch (Exception ex) when (ex is ConfigurationErrorsException || ex is ArgumentException)
            {
            }

            try
            {
                string machineConfig = RuntimeEnvironment.SystemConfigurationFile;
                XDocument doc = XDocument.Load(machineConfig, LoadOptions.PreserveWhitespace);
                var factories = doc.Root?.Element("system.data")?.Elements("DbProviderFactories").ToList();
                if (factories == null || factories.Count < 2)
                {
                    return;
                }

                var empty = factories.Where(a => !a.HasElements).ToList();
                if (empty.Count == factories.Count)
                {
                    empty.RemoveAt(0);
                }
                if (empty.Count == 0)
                {
                    return;
                }

                empty.ForEach(a => a.Remove());
                doc.Save(machineConfig);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is System.Xml.XmlException)
            {
            }
        }
        #endregion

        #region Files, network and registry
        /// <summary>
        /// Gives the local Users group full control of a file, so settings written by one account
        /// (or an elevated run) can be rewritten by the others.
        /// </summary>
        public static void ResetFilePermissions(string file)
        {
            try
            {
                var info = new FileInfo(file);
                FileSecurity security = info.GetAccessControl();
                var users = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
                security.AddAccessRule(new FileSystemAccessRule(users, FileSystemRights.FullControl, AccessControlType.Allow));
                info.SetAccessControl(security);
            }
            catch (Exception ex) when (ex is UnauthorizedAccessException || ex is IOException || ex is PrivilegeNotHeldException || ex is PlatformNotSupportedException)
            {
            }
        }

        /// <summary>
        /// A path on a mapped network drive as its UNC path (\\server\share\...); any other path
        /// is returned as it is.
        /// </summary>
        public static string GetUNCPath(string path)
        {
            if (string.IsNullOrEmpty(path) || path.Length < 2 || path[1] != ':' || path.StartsWith(@"\\"))
            {
                return path;
            }

            string drive = path.Substring(0, 2);
            try
            {
                if (new DriveInfo(drive).DriveType != DriveType.Network)
                {
                    return path;
                }

                var remote = new StringBuilder(512);
                int length = remote.Capacity;
                if (WNetGetConnection(drive, remote, ref length) != 0)
                {
                    return path;
                }

                return remote.ToString().TrimEnd('\\') + path.Substring(2);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                return path;
            }
        }

        /// <summary>
        /// True when the run-information share of setting ServiceLogPath can be reached. Looked up
        /// once per run.
        /// </summary>
        public static bool IsNetworkInternal
        {
            get { return isNetworkInternal.Value; }
        }

        public static bool TryGetHKLMValue<T>(string subKey, string valueName, out T value)
        {
            value = default(T);
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(subKey))
                {
                    object raw = key?.GetValue(valueName);
                    if (raw is T)
                    {
                        value = (T)raw;
                        return true;
                    }
                }
            }
            catch (Exception ex) when (ex is System.Security.SecurityException || ex is UnauthorizedAccessException || ex is IOException)
            {
            }
            return false;
        }

        /// <summary>
        /// Major version of the installed Excel (e.g. 16), read from Excel.Application\CurVer; 0
        /// when Excel isn't installed.
        /// </summary>
        public static int GetExcelVersion()
        {
            try
            {
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"Excel.Application\CurVer"))
                {
                    string curVer = key?.GetValue(null) as string;
                    int version;
                    if (curVer != null && int.TryParse(curVer.Substring(curVer.LastIndexOf('.') + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out version))
                    {
                        return version;
                    }
                }
            }
            catch (Exception ex) when (ex is System.Security.SecurityException || ex is UnauthorizedAccessException || ex is IOException)
            {
            }
            return 0;
        }

        public static void OpenBrowser(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }

        /// <summary>
        /// The program's version, e.g. 4.2.0.117.
        /// </summary>
        public static string BuildString
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }
        #endregion

        #region Elevation
        public static bool IsVista
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6; }
        }

        public enum TOKEN_ELEVATION_TYPE
        {
            TokenElevationTypeDefault = 1,
            TokenElevationTypeFull,
            TokenElevationTypeLimited
        }

        /// <summary>
        /// UAC state of the process token (Vista and later).
        /// </summary>
        public static class VistaTools
        {
            private const int TokenElevationType = 18;
            private const int TokenElevation = 20;

            public static bool IsElevated()
            {
                return GetTokenInt(TokenElevation) != 0;
            }

            public static TOKEN_ELEVATION_TYPE GetElevationType()
            {
                return (TOKEN_ELEVATION_TYPE)GetTokenInt(TokenElevationType);
            }

            private static int GetTokenInt(int informationClass)
            {
                using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
                {
                    IntPtr buffer = Marshal.AllocHGlobal(sizeof(int));
                    try
                    {
                        int returned;
                        if (!GetTokenInformation(identity.Token, informationClass, buffer, sizeof(int), out returned))
                        {
                            throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
                        }
                        return Marshal.ReadInt32(buffer);
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(buffer);
                    }
                }
            }
        }
        #endregion

        #region Visual tree and screen
        /// <summary>
        /// Runs an action with the wait cursor showing, and puts the cursor back afterwards.
        /// </summary>
        public static void DisplayLoadingScreen(Action action)
        {
            Cursor previous = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                action();
            }
            finally
            {
                Mouse.OverrideCursor = previous;
            }
        }

        /// <summary>
        /// The frame of an icon (or other multi-frame image) nearest to the size asked for,
        /// preferring the smallest frame at least that wide.
        /// </summary>
        public static ImageSource GetAutoSizeIcon(Uri uri, int size)
        {
            // A loop rather than lambdas: a lambda over BitmapFrame would make Helpers' shared
            // closure class load PresentationCore for every caller.
            var decoder = BitmapDecoder.Create(uri, BitmapCreateOptions.DelayCreation, BitmapCacheOption.OnDemand);
            BitmapFrame best = null;
            foreach (BitmapFrame frame in decoder.Frames)
            {
                bool fits = frame.PixelWidth >= size;
                bool bestFits = best != null && best.PixelWidth >= size;
                if (best == null ||
                    (fits && (!bestFits || frame.PixelWidth < best.PixelWidth)) ||
                    (!fits && !bestFits && frame.PixelWidth > best.PixelWidth))
                {
                    best = frame;
                }
            }
            return best;
        }

        /// <summary>
        /// Parent of an element in the visual tree, or in the logical tree for content elements and
        /// elements outside a visual tree.
        /// </summary>
        public static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null)
            {
                return null;
            }

            var contentElement = child as ContentElement;
            if (contentElement != null)
            {
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null)
                {
                    return parent;
                }

                var frameworkContentElement = contentElement as FrameworkContentElement;
                return frameworkContentElement != null ? frameworkContentElement.Parent : null;
            }

            if (child is Visual || child is System.Windows.Media.Media3D.Visual3D)
            {
                DependencyObject parent = VisualTreeHelper.GetParent(child);
                if (parent != null)
                {
                    return parent;
                }
            }

            var frameworkElement = child as FrameworkElement;
            return frameworkElement != null ? frameworkElement.Parent : null;
        }

        /// <summary>
        /// Nearest ancestor of the given type; null when there is none.
        /// </summary>
        public static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = GetParentObject(child);
            while (parent != null)
            {
                T found = parent as T;
                if (found != null)
                {
                    return found;
                }
                parent = GetParentObject(parent);
            }
            return null;
        }
        #endregion

        [DllImport("kernel32.dll")]
        private static extern int GetUserDefaultLCID();

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetGetConnection(string localName, StringBuilder remoteName, ref int length);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool GetTokenInformation(IntPtr tokenHandle, int tokenInformationClass, IntPtr tokenInformation, int tokenInformationLength, out int returnLength);
    }
}
