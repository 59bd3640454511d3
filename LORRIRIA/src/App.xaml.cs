/*
 * Starts the WPF application as a single instance and carries it through a chain of startup steps.
 * The constructor migrates user settings, applies the culture and picks the theme.
 * Application_Startup checks that a database is present, and InitializeSecure checks the license,
 * puts both databases in place, enables security and opens a login window. The login window's
 * success event calls StartWindow, which creates or re-shows the main window. Logout and
 * inactivity lockout hide that window and open a fresh login window, and the fields main, login,
 * tinyWindow and inactivityTimer are the state these handlers share.
 */
using VelleNix;
using ActiproSoftware.Windows.Themes;
using Microsoft.Shell;
using LORRIRIA.Cloud;
using LORRIRIA.PrivateLabel;
using LORRIRIA.Security;
using LORRIRIA.UsageStatistics;
using System;
using System.Windows;
using System.IO;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Net;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Diagnostics;
using System.Security.Principal;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Input;
using System.Runtime.InteropServices;
using Auth;
using WPFLocalizeExtension.Engine;
using System.Windows.Markup;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application, ISingleInstanceApp
    {
        /// <summary>
        /// Stays null until the first successful login, when StartWindow creates it. Later logins
        /// hide and re-show the same instance, which is why SignalExternalCommandLineArgs and
        /// LogException check it for null.
        /// </summary>
        private MainWindow main;
        /// <summary>
        /// Each DisplayStandardLogin or DisplayFirstTimeLogin call replaces this with a new
        /// LoginWindow, and DisplayLogin throws if it is still null.
        /// </summary>
        private LoginWindow login;
        /// <summary>
        /// A one-pixel owner window for prompts. ShowTinyWindow creates it only when it is null,
        /// and CloseTinyWindow closes it and sets it back to null, so repeated calls of either are
        /// harmless.
        /// </summary>
        private Window tinyWindow;
        /// <summary>
        /// Captured when the App instance is constructed and handed to UpdateRunTime on exit, so
        /// the recorded run time counts from construction.
        /// </summary>
        private DateTime softwareStartTime = DateTime.Now;
        /// <summary>
        /// Restarted at each StartWindow and stopped right after the main window is shown, so
        /// Elapsed covers the time from login success to the main window appearing.
        /// </summary>
        private Stopwatch sw = new Stopwatch();
        /// <summary>
        /// Created only while inactivity lockout is enabled, by InitializeSecure or
        /// ToggleLockoutTimer, and set back to null when lockout is turned off or the app exits.
        /// </summary>
        private DispatcherTimer inactivityTimer;
        private const string APPNAME = "LORRIRIA";

        /// <summary>
        /// Backs IsShuttingDown. LogException sets it to true before tearing down devices and
        /// windows.
        /// </summary>
        private static bool isShuttingDown;

        /// <summary>
        /// Passed as the third argument to each Authorise.CheckAuthorisation call in
        /// InitializeSecure.
        /// </summary>
        private const string MT4_AUTH_ID = "VelleNix4Secure";

        /// <summary>
        /// The UI culture is read and applied before InitializeComponent runs. The
        /// unhandled-exception handlers are attached last, so an exception thrown earlier in this
        /// constructor does not reach them.
        /// </summary>
        public App()
        {
            // The stored Culture setting is used as it is unless CallUpgrade is set.
            int culture = LORRIRIA.Properties.Settings.Default.Culture;
            // When CallUpgrade is set, three values are read from the default configuration before
            // Upgrade() pulls in the previous version's settings. They are then written over the
            // migrated values, so the configuration values win.
            if (LORRIRIA.Properties.Settings.Default.CallUpgrade)
            {
                if (!Helpers.TryGetDefaultConfigValue("Culture", out string cultureValue) ||
                    !int.TryParse(cultureValue, out culture))
                {
                    // Used when the Culture key is missing or does not parse as an integer. For
                    // example, a config value of "abc" fails int.TryParse, so the culture becomes
                    // 1033 and is saved, replacing whatever the previous version stored.
                    culture = 1033;
                }
                if (!Helpers.TryGetDefaultConfigValue("AutomaticErrorSend", out string automaticErrorSendValue) ||
                    !bool.TryParse(automaticErrorSendValue, out bool automaticErrorSend))
                {
                    // The fallback reads the setting before Upgrade() runs, so it is the value the
                    // settings held before migration, not the migrated one.
                    automaticErrorSend = LORRIRIA.Properties.Settings.Default.AutomaticErrorSend;
                }
                if (!Helpers.TryGetDefaultConfigValue("CollectUsageStatistics", out string collectUsageStatisticsValue) ||
                    !bool.TryParse(collectUsageStatisticsValue, out bool collectUsageStatistics))
                {
                    collectUsageStatistics = LORRIRIA.Properties.Settings.Default.CollectUsageStatistics;
                }

                // Upgrade() copies the previous version's settings. The three assignments below
                // must come after it, or the migrated values would overwrite them.
                LORRIRIA.Properties.Settings.Default.Upgrade();
                LORRIRIA.Properties.Settings.Default.Culture = culture;
                LORRIRIA.Properties.Settings.Default.AutomaticErrorSend = automaticErrorSend;
                LORRIRIA.Properties.Settings.Default.CollectUsageStatistics = collectUsageStatistics;
                // Clearing CallUpgrade and saving makes this block run once, until the flag is set
                // again.
                LORRIRIA.Properties.Settings.Default.CallUpgrade = false;
                LORRIRIA.Properties.Settings.Default.Save();
            }
            // new CultureInfo(int) throws for an identifier the platform does not know, and
            // nothing in this constructor catches that.
            CultureInfo cultureInfo = new CultureInfo(culture);
            LocalizeDictionary.Instance.Culture = cultureInfo;

            // Number and date formatting on this thread follows Helpers.SystemCulture, while the
            // localized strings follow the Culture setting applied just above.
            Thread.CurrentThread.CurrentCulture = Helpers.SystemCulture;

            LocalizationHelpers.LocalizeActiproStrings();

            InitializeComponent();

            // Makes WPF elements format bound values with CurrentCulture, which was set from
            // Helpers.SystemCulture above. OverrideMetadata throws if it is called twice for the
            // same type, so the App constructor can run only once per AppDomain; Main keeps it to
            // one.
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(
                    XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));

            // Relative paths such as "HCDB.sqlite" used later resolve against the executable's
            // folder, whatever folder the app was launched from.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Helpers.FixMachineConfig();

            InitializeThemes();

            IsShuttingDown = false;

            // Lets CultureInfo drop cached data when the system clock or time zone changes.
            SystemEvents.TimeChanged += new EventHandler(SystemEvents_TimeChanged);

            // With a debugger attached the handlers are not installed, so exceptions break in the
            // debugger instead of opening the error window and shutting down.
            if (!Debugger.IsAttached)
            {
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                DispatcherUnhandledException += App_DispatcherUnhandledException;
            }
        }

        #region Security Variables
        /// <summary>
        /// Username of logged in SecUser, or Environment.UserName if security is not enabled
        /// </summary>
        public static string CurrentUser
        {
            get
            {
                // Names come from Secure only while security is enabled. Before Secure.Enable runs
                // in InitializeSecure, this returns the Windows account name.
                if (Secure.IsEnabled)
                    return Secure.CurrentUserName;
                else
                    return Environment.UserName;
            }
        }
        #endregion

        #region File Menu commands
        /// <summary>
        /// Only this class can set the flag; other code can read it to tell that an unhandled
        /// exception is closing the application.
        /// </summary>
        public static bool IsShuttingDown
        {
            get
            {
                return isShuttingDown;
            }
            private set
            {
                isShuttingDown = value;
            }
        }
        /// <summary>
        /// Main Window of the application
        /// </summary>
        public MainWindow PrimaryWindow { get { return main; } }
        #endregion

        /// <summary>
        /// Main entry of the program.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // A second launch gets false here and exits without creating an App. Through
            // ISingleInstanceApp, the running instance is given that launch's arguments in
            // SignalExternalCommandLineArgs.
            if (SingleInstance<App>.InitializeAsFirstInstance("LORRIRIA"))
            {
                var application = new App();
                application.Run();

                // Allow single instance code to perform cleanup operations
                SingleInstance<App>.Cleanup();
            }
        }

        void SystemEvents_TimeChanged(object sender, EventArgs e)
        {
            // Clearing the cached culture data makes later lookups reread the system settings, so
            // times shown after a clock or time zone change are current.
            CultureInfo.CurrentCulture.ClearCachedData();
        }

        /// <summary>
        /// Runs two one-time migrations of the stored theme, each gated by its own flag and saved
        /// as soon as it finishes. It then works out the theme name and applies it to ThemeManager.
        /// </summary>
        private void InitializeThemes()
        {
            ThemeManager.RegisterThemeCatalog("LORRIRIA", new CustomThemeCatalog());
            if (LORRIRIA.Properties.Settings.Default.UpgradeTheme)
            {
                // A value of zero or more means a legacy numeric index is still stored. The
                // migration sets it to -1 so this branch does not run again.
                if (LORRIRIA.Properties.Settings.Default.CurrentTheme >= 0)
                {
                    var legacyIndex = LORRIRIA.Properties.Settings.Default.CurrentTheme;
                    // Add back in the removed Office themes
                    if (legacyIndex > 8)
                    {
                        // Only indexes 9 through 13 are shifted, to 23 through 27; for example, 10
                        // becomes 24 before the enum lookup. Indexes of 8 or less and of 14 or
                        // more are looked up unchanged.
                        if (legacyIndex < 14)
                        {
                            legacyIndex += 14;
                        }
                    }

                    // An index with no matching LegacyThemeName member falls back to "BlueSky".
                    if (!Enum.IsDefined(typeof(LegacyThemeName), legacyIndex))
                    {
                        LORRIRIA.Properties.Settings.Default.CurrentThemeName = "BlueSky";
                    }
                    else
                    {
                        LORRIRIA.Properties.Settings.Default.CurrentThemeName = ((LegacyThemeName)legacyIndex).ToString();
                    }

                    // clear legacy theme option
                    LORRIRIA.Properties.Settings.Default.CurrentTheme = -1;
                }

                LORRIRIA.Properties.Settings.Default.UpgradeTheme = false;
                LORRIRIA.Properties.Settings.Default.Save();
            }
            // Maps older theme names to their newer ones. The accent stays in CurrentThemeAccent
            // and is joined to the name later only for the Metro themes.
            if (LORRIRIA.Properties.Settings.Default.UpgradeThemeName)
            {
                var theme = LORRIRIA.Properties.Settings.Default.CurrentThemeName;
                var upgradedTheme = theme;
                const string BLUESKY = "BlueSky";
                const string OFFICE2007 = "Office2007";
                if (!String.IsNullOrWhiteSpace(theme))
                {
                    // "BlueSky" with no accent stays "BlueSky". With an accent it becomes
                    // "Office2013BlueSky". Because the name equals the constant, Replace swaps the
                    // whole string.
                    if (theme == BLUESKY)
                    {
                        if (String.IsNullOrWhiteSpace(LORRIRIA.Properties.Settings.Default.CurrentThemeAccent))
                        {
                            upgradedTheme = "BlueSky";
                        }
                        else
                        {
                            // Turn into Office2013BlueSky + Accent
                            upgradedTheme = theme.Replace(BLUESKY, "Office2013BlueSky");
                        }
                    }
                    else if (theme == OFFICE2007)
                    {
                        // "Office2007" becomes "Office2010Blue" with no accent, or
                        // "Office2010Silver" when an accent is set.
                        if (String.IsNullOrWhiteSpace(LORRIRIA.Properties.Settings.Default.CurrentThemeAccent))
                        {
                            upgradedTheme = "Office2010Blue";
                        }
                        else
                        {
                            upgradedTheme = theme.Replace(OFFICE2007, "Office2010Silver");
                        }
                    }
                    else if (theme.StartsWith("Office2013") &&
                        !theme.StartsWith("Office2013BlueSky") &&
                        !theme.StartsWith("Office2010Silver"))
                    {
                        // Any other name that begins with "Office2013", apart from the
                        // Office2013BlueSky names, is reset to "BlueSky".
                        upgradedTheme = "BlueSky";
                    }
                    if (upgradedTheme != theme)
                    {
                        LORRIRIA.Properties.Settings.Default.CurrentThemeName = upgradedTheme;
                    }
                }
                // This accent rename runs whatever the theme is.
                if (LORRIRIA.Properties.Settings.Default.CurrentThemeAccent == "Accent2")
                    LORRIRIA.Properties.Settings.Default.CurrentThemeAccent = "Red";

                LORRIRIA.Properties.Settings.Default.UpgradeThemeName = false;
                LORRIRIA.Properties.Settings.Default.Save();
            }

            var currentTheme = LORRIRIA.Properties.Settings.Default.CurrentThemeName;
            // The options dialog stores the accent of these two themes separately, so the full name
            // is joined here; for example, MetroLight with accent AccentRed gives MetroLightAccentRed.
            if (currentTheme == Theme.MetroLight.Name || currentTheme == Theme.MetroWhite.Name)
            {
                currentTheme += LORRIRIA.Properties.Settings.Default.CurrentThemeAccent;
            }

            // A blank stored name never matches the Metro names above, so no accent is joined to
            // it before it falls back to "BlueSky".
            if (String.IsNullOrWhiteSpace(currentTheme))
            {
                currentTheme = "BlueSky";
            }

            // With the system theme (VS2008Auto), no theme is set directly; the automatic theme
            // list the options dialog registers is registered once and ThemeManager picks from it.
            // "Auto" is set as it is, as the dialog does.
            if (currentTheme != Theme.VS2008Auto.Name)
            {
                // Any name other than the system theme is passed to ThemeManager as it is,
                // including names the catalog may not define.
                ThemeManager.CurrentTheme = currentTheme;
            }
            else if (!ThemeManager.HasAutomaticThemes)
            {
                ThemeManager.RegisterAutomaticThemes(Theme.MetroWhite.Name, Theme.MetroDark.Name, Theme.HighContrast.Name);
            }

            // Set after the theme is chosen.
            ThemeManager.AreNativeThemesEnabled = true;
        }

        /// <summary>
        /// Checks for the database before InitializeSecure is called. If either check fails,
        /// DisplayFileDirMissingMessage shows an error and shuts the app down, and the method
        /// returns without securing anything.
        /// </summary>
        void Application_Startup(object sender, StartupEventArgs e)
        {
            Helper_Classes.UITaskFactoryHelper.Initialize();

            try
            {
                // The |= keeps any protocols already enabled. If the assignment throws, for
                // instance because a protocol is not supported on the machine, the empty catch
                // leaves the setting as it was.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
            }
            catch { }


            // MainWindow is reassigned over time to the login, main and error windows, so closing
            // whichever window currently holds that role ends the application.
            Current.ShutdownMode = ShutdownMode.OnMainWindowClose;

            // When no shipped copy of HCDB.sqlite is next to the executable, PrefDir must exist
            // and already hold one. InitializeSecure runs a fuller check for both databases later.
            if (File.Exists("HCDB.sqlite") == false)
            {
                if (Directory.Exists(Preferences.PrefDir) == false)
                {
                    DisplayFileDirMissingMessage(string.Format(LORRIRIA.Properties.Resources.PrefPathDoesNotExistFormat, Preferences.PrefDir), LORRIRIA.Properties.Resources.PathDoesNotExist);
                    return;
                }

                if (File.Exists(Preferences.PrefDir + "HCDB.sqlite") == false)
                {
                    DisplayFileDirMissingMessage(string.Format(LORRIRIA.Properties.Resources.FileMissingFormat, "HCDB.sqlite", Preferences.PrefDir), LORRIRIA.Properties.Resources.FileDoesNotExist);
                    return;
                }
            }

            InitializeSecure();
        }

        /// <summary>
        /// Initializes password protection
        /// </summary>
        private void InitializeSecure()
        {
            // need to check auth file before security
            string vid = PrivateLabel.PrivateLabel.LabelingInformation.VID;
            string pid = PrivateLabel.PrivateLabel.LabelingInformation.PID;

            try
            {
                // Authorization gets up to three checks. First the current keys; then, after an
                // expired-trial notice, the same check again; then a check after CreateKeys. An
                // exception from any of these goes to the catch below, which shows an
                // administrator-privileges error and shuts down.
                if (!Authorise.CheckAuthorisation(vid, pid, MT4_AUTH_ID))
                {
                    //check if trial expired and show notification
                    if (Authorise.TrialExpired(vid, pid))
                    {
                        // The tiny window owns the message box so it shows on screen and in the
                        // taskbar. It is left open here and closed later by DisplayLogin or
                        // DisplayFileDirMissingMessage.
                        ShowTinyWindow();
                        MessageBox.Show(tinyWindow, LORRIRIA.Properties.SecurityRes.TrialExpiredEnterNewKey,
                            LORRIRIA.Properties.SecurityRes.TrialExpired);
                    }

                    if (!Authorise.CheckAuthorisation(vid, pid, MT4_AUTH_ID))
                    {
                        Authorise.CreateKeys(vid, pid);
                        if (!Authorise.CheckAuthorisation(vid, pid, MT4_AUTH_ID))
                        {
                            DisplayFileDirMissingMessage(LORRIRIA.Properties.SecurityRes.NotAuthorizedInvalidKey, LORRIRIA.Properties.SecurityRes.LicenseAuthorizationError);
                            return;
                        }
                    }
                }
            }
            catch
            {
                DisplayFileDirMissingMessage(LORRIRIA.Properties.SecurityRes.UnableToRegisterSoftwareAdminPrivileges, LORRIRIA.Properties.SecurityRes.UnableToRegisterSoftware);
                return;
            }

            //check if it is a trial license and show notification about days left in the trial
            if (Authorise.IsTrial(vid, pid))
            {
                string daysLeft = string.Empty;
                int days = Authorise.GetDaysRemaining(vid, pid);

                if (days == 0)
                {
                    daysLeft = LORRIRIA.Properties.SecurityRes.LastDayOfTrial;
                }
                else
                {
                    daysLeft = string.Format(LORRIRIA.Properties.SecurityRes.DaysLeftInTrialFormat, days);
                }

                ShowTinyWindow();
                MessageBox.Show(tinyWindow, daysLeft, LORRIRIA.Properties.SecurityRes.TrialNotification);
            }

            // check for the existence of database.
            if (File.Exists("HCDB.sqlite") == false || File.Exists("HCLDB.sqlite") == false)
            {
                if (Directory.Exists(Preferences.PrefDir) == false)
                {
                    DisplayFileDirMissingMessage(string.Format(LORRIRIA.Properties.Resources.PrefPathDoesNotExistFormat, Preferences.PrefDir), LORRIRIA.Properties.Resources.PathDoesNotExist);
                    return;
                }
            }

            // Each database must end up in PrefDir. A missing copy there is filled from the file
            // next to the executable, and if neither exists the app stops with an error.
            if (File.Exists(Preferences.PrefDir + "HCDB.sqlite") == false)
            {
                if (File.Exists("HCDB.sqlite") == false)
                {
                    DisplayFileDirMissingMessage(string.Format(LORRIRIA.Properties.Resources.FileMissingFormat, "HCDB.sqlite", Preferences.PrefDir), LORRIRIA.Properties.Resources.FileDoesNotExist);
                    return;
                }
                else
                {
                    // File.Copy without overwrite is reached only when the destination is missing,
                    // so an existing user copy is never replaced here.
                    File.Copy("HCDB.sqlite", Preferences.PrefDir + "HCDB.sqlite");
                }
            }
            if (File.Exists(Preferences.PrefDir + "HCLDB.sqlite") == false)
            {
                if (File.Exists("HCLDB.sqlite") == false)
                {
                    DisplayFileDirMissingMessage(string.Format(LORRIRIA.Properties.Resources.FileMissingFormat, "HCLDB.sqlite", Preferences.PrefDir), LORRIRIA.Properties.Resources.FileDoesNotExist);
                    return;
                }
                else
                {
                    File.Copy("HCLDB.sqlite", Preferences.PrefDir + "HCLDB.sqlite");
                }
            }

            // A newer shipped database upgrades the user's copy in PrefDir, keeping the user's rows.
            SchemaUpgrader.CheckForUpgrade("HCDB.sqlite", string.Empty, new byte[0]);
            SchemaUpgrader.CheckForUpgrade("HCLDB.sqlite", string.Empty, new byte[0]);

            // Security is enabled only after both databases are in PrefDir.
            Secure.Enable();
            Secure.Settings.PropertyChanged += Settings_PropertyChanged;
            // PreNotifyInput sees each input event in the application before it is routed, which
            // lets Current_PreNotifyInput reset the inactivity countdown.
            InputManager.Current.PreNotifyInput += Current_PreNotifyInput;

            //timer for auto lock feature
            if (Secure.Settings.IsInactivityLockoutEnabled)
            {
                // The timer is created but not started; StartWindow starts it after a successful
                // login.
                inactivityTimer = new DispatcherTimer();
                inactivityTimer.Interval = Secure.Settings.InactivityDuration;
                inactivityTimer.Tick += new EventHandler(inactivityTimer_Tick);
            }

            // With no admin account yet, the first-run account setup runs. Cancelling it shuts the
            // application down.
            if (Secure.HasAdmin)
            {
                DisplayStandardLogin();
            }
            else
            {
                if (this.SetAdminPassword())
                {
                    DisplayFirstTimeLogin();
                }
                else
                {
                    Shutdown();
                }
            }
        }

        /// <summary>
        /// Used for every fatal startup error, not only missing files. Shutdown does not end the
        /// calling method, so each caller returns right after this call.
        /// </summary>
        private void DisplayFileDirMissingMessage(string message, string title)
        {
            ShowTinyWindow();
            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            CloseTinyWindow();

            Shutdown();
        }

        /// <summary>
        /// Reacts to security settings changed while the app runs.
        /// </summary>
        void Settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            //locked out from a setting change
            if (e.PropertyName == "IsInactivityLockoutEnabled")
            {
                // Enabling lockout builds a new timer, and it is started at once. Disabling it
                // stops the timer and sets it to null, so the null check skips the start.
                ToggleLockoutTimer();
                if (inactivityTimer != null)
                    inactivityTimer.Start();
            }
            else if (e.PropertyName == "InactivityDuration" && inactivityTimer != null)
            {
                // Stopping and starting again makes the new interval count from now.
                inactivityTimer.Stop();
                inactivityTimer.Interval = Secure.Settings.InactivityDuration;
                inactivityTimer.Start();
            }
        }

        #region Locked Out Functions
        /// <summary>
        /// Rebuilds the timer or removes it so that inactivityTimer matches the current lockout
        /// setting.
        /// </summary>
        private void ToggleLockoutTimer()
        {
            if (Secure.Settings.IsInactivityLockoutEnabled)
            {
                inactivityTimer = new DispatcherTimer();
                inactivityTimer.Interval = Secure.Settings.InactivityDuration;
                inactivityTimer.Tick += new EventHandler(inactivityTimer_Tick);
            }
            else
            {
                if (inactivityTimer != null)
                {
                    inactivityTimer.Stop();
                    inactivityTimer.Tick -= new EventHandler(inactivityTimer_Tick);
                    inactivityTimer = null;
                }
            }
        }

        /// <summary>
        /// The timer is stopped first so it cannot tick again while the modal message is open.
        /// StartWindow starts it again after the password check passes.
        /// </summary>
        void inactivityTimer_Tick(object sender, EventArgs e)
        {
            inactivityTimer.Stop();
            ShowTinyWindow();
            main.Hide();

            MessageBox.Show(tinyWindow, LORRIRIA.Properties.SecurityRes.SoftwareLockedInactivity);
            CloseTinyWindow();

            DisplayStandardLogin(true);
        }

        /// <summary>
        /// Creates a one-pixel width window so that password prompts are visible on screen
        /// </summary>
        private void ShowTinyWindow()
        {
            // The window is 1×1, transparent and borderless, so it is invisible, yet it still
            // gives modal prompts an owner shown in the taskbar.
            if (tinyWindow == null)
            {
                tinyWindow = new Window();
                tinyWindow.Width = 1;
                tinyWindow.Height = 1;
                tinyWindow.AllowsTransparency = true;
                tinyWindow.Background = Brushes.Transparent;
                tinyWindow.WindowStyle = WindowStyle.None;
                tinyWindow.ShowInTaskbar = true;
                tinyWindow.Show();
            }
        }

        private void CloseTinyWindow()
        {
            if (tinyWindow != null)
            {
                tinyWindow.Close();
                tinyWindow = null;
            }
        }
        #endregion

        void Current_PreNotifyInput(object sender, NotifyInputEventArgs e)
        {
            // Input counts only while the timer is running. For example, with a five-minute
            // duration, moving the mouse at minute four restarts the countdown, so the lock comes
            // five minutes after that move.
            if (inactivityTimer != null && inactivityTimer.IsEnabled)
            {
                if (e.StagingItem.Input is MouseEventArgs || e.StagingItem.Input is KeyboardEventArgs ||
                    e.StagingItem.Input is TextCompositionEventArgs || e.StagingItem.Input is StylusEventArgs)
                {
                    inactivityTimer.Stop();
                    inactivityTimer.Start();
                }
            }
        }

        /// <summary>
        /// Returns true only when the setup dialog is accepted and the "Admin" account has been
        /// created with the entered details. Closing or cancelling the dialog returns false.
        /// </summary>
        private bool SetAdminPassword()
        {
            ShowTinyWindow();
            
            MessageBox.Show(tinyWindow, LORRIRIA.Properties.SecurityRes.FirstRunAdminSetup, LORRIRIA.Properties.SecurityRes.SetUpAccount);
            // The owner leaves the taskbar before the setup dialog opens over it.
            tinyWindow.ShowInTaskbar = false;
            AccountSetupDialog setupDialog = new AccountSetupDialog();
            setupDialog.Owner = tinyWindow;
            if (setupDialog.ShowDialog() == true)
            {
                Secure.CreateUser("Admin", setupDialog.Password, 1, setupDialog.FirstName,
                    setupDialog.LastName, setupDialog.Email);

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Handles LoginSuccessful. When security is enabled, a failed database password check
        /// closes the tiny window and returns without showing the main window.
        /// </summary>
        private void StartWindow(object sender, EventArgs e)
        {
            if (Secure.IsEnabled)
            {
                if (!Secure.VerifyDBPass(tinyWindow))
                {
                    CloseTinyWindow();
                    return;
                }

                if (Secure.Settings.IsInactivityLockoutEnabled)
                {
                    inactivityTimer.Start();
                }
            }

            CloseTinyWindow();

            // Timing restarts at each login, so the boot-time statistic below counts every login,
            // not only the first.
            sw.Restart();

            #region Splash Screen
            // The first login shows a splash screen and builds the main window. Later logins reuse
            // it and restart the email auto-test timer that main_Logout stopped.
            if (main == null)
            {
                var splashScreen = new SplashScreen(PrivateLabel.PrivateLabel.LabelingInformation.SplashScreenResourcePath);
                // Show(true, false) closes the splash screen automatically once the application
                // has loaded, and does not keep it topmost.
                splashScreen.Show(true, false);
                main = new MainWindow();
                main.Logout += new EventHandler(main_Logout);
            }
            else if (Preferences.EmailTestSettings.IsAutoTestEnabled)
            {
                Email.EmailSettingsTestTimer.Start();
            }
            #endregion

            // Making main the MainWindow before it is shown means closing it ends the app under
            // OnMainWindowClose.
            Application.Current.MainWindow = main;

            // Each login shows the window with what the signed-in user may do.
            main.AssignPermissions();
            main.Show();

            sw.Stop();
            StatisticsManager.UsageStats.Runs++;
            StatisticsManager.UsageStats.TotalBootTime += sw.Elapsed.TotalSeconds;

            // Run information is written only when Helpers.IsNetworkInternal is true.
            if (Helpers.IsNetworkInternal)
            {
                WriteRunInfo();
            }
        }

        /// <summary>
        /// Builds a diagnostic report in two try blocks, and every failure is swallowed. A failure
        /// while gathering data keeps whatever text was built so far. The second block prints the
        /// report to the console under a debugger and otherwise appends it to the service log.
        /// </summary>
        private void WriteRunInfo()
        {
            Microsoft.VisualBasic.Devices.ComputerInfo computerInfo = default;
            bool isAdmin = default;
            OperatingSystem os = default;
            long starttime = default;
            string output = string.Empty;
            string elevationName;
            try
            {
                computerInfo = new Microsoft.VisualBasic.Devices.ComputerInfo();
                os = Environment.OSVersion;

                // sw was stopped in StartWindow, so this value is the same login-to-main-window
                // time added to TotalBootTime.
                starttime = sw.ElapsedMilliseconds;
                output = output + "***  " + starttime.ToString() + "ms: Starting up..." + Environment.NewLine;
                output = output + "Machine: " + Environment.MachineName + Environment.NewLine;
                output = output + "OS: " + (Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit") +
                    " " + computerInfo.OSFullName.Trim() + " " + os.ServicePack.Trim() + Environment.NewLine;
                try
                {
                    isAdmin = (new WindowsPrincipal(WindowsIdentity.GetCurrent())).
                        IsInRole(WindowsBuiltInRole.Administrator);
                }
                catch
                {
                    isAdmin = false;
                }
                output = output + "Process Admin: " + (isAdmin ? "True" : "False") + Environment.NewLine;
                // The UAC and elevation lines are added only when Helpers.IsVista is true. An
                // elevation type not covered by the switch leaves the name empty.
                if (Helpers.IsVista)
                {
                    output = output + "UAC Admin: " + (Helpers.VistaTools.IsElevated() ? "True" : "False") + Environment.NewLine;
                    elevationName = string.Empty;
                    switch (Helpers.VistaTools.GetElevationType())
                    {
                        case Helpers.TOKEN_ELEVATION_TYPE.TokenElevationTypeDefault:
                            elevationName = "Default";
                            break;

                        case Helpers.TOKEN_ELEVATION_TYPE.TokenElevationTypeFull:
                            elevationName = "Full";
                            break;

                        case Helpers.TOKEN_ELEVATION_TYPE.TokenElevationTypeLimited:
                            elevationName = "Limited";
                            break;

                        default:
                            break;
                    }
                    output = output + "Elevation Type: " + elevationName +
                        Environment.NewLine;
                }

                string disableProcessidleFix = String.Empty;
                try
                {
                    // With the value absent, the bool default false is returned and nothing is
                    // appended. A value of any other type, such as a DWORD of 1, adds "
                    // (DisableProcessIdleFix = 1)" after the core count.
                    object value = Microsoft.Win32.Registry.GetValue(
                        @"HKEY_CURRENT_USER\Software\VelleNix\VelleNix 4",
                        "DisableProcessIdleFix", false);
                    if (!(value is bool))
                    {
                        disableProcessidleFix = " (DisableProcessIdleFix = " +
                            value.ToString().Trim() + ")";
                    }
                }
                catch { }

                output = output + "CPU Cores: " + Environment.ProcessorCount.ToString() +
                    disableProcessidleFix + Environment.NewLine;

                output = output + "Open Processes: " + Process.GetProcesses().Count().ToString()
                    + Environment.NewLine;

                // Bytes are divided by 1024 twice and rounded to megabytes; for example,
                // 8589934592 bytes shows as 8192 MB.
                output = output + "Free Physical Memory: " + Math.Round(((double)(computerInfo.AvailablePhysicalMemory)) / 1024 / 1024).ToString()
                    + " MB / " + Math.Round(((double)(computerInfo.TotalPhysicalMemory)) / 1024 / 1024).ToString() + " MB" + Environment.NewLine;

                output = output + "Free System Memory (Virtual): " + Math.Round(((double)(computerInfo.AvailableVirtualMemory)) / 1024 / 1024).ToString()
                    + " MB / " + Math.Round(((double)(computerInfo.TotalVirtualMemory)) / 1024 / 1024).ToString() + " MB" + Environment.NewLine;
            }
            catch { }

            try
            {
                // The header line puts the current time, the build string with the label's company
                // name, and the Windows user name into a fixed layout.
                string service = string.Format("[Service v{0}]\r\n                  Label = {1}\r\n              Computer = {2}",
                DateTime.Now, "v" + Helpers.BuildString + " " + LORRIRIA.PrivateLabel.PrivateLabel.LabelingInformation.CompanyName, Environment.UserName);

                if (!string.IsNullOrWhiteSpace(output))
                {
                    service += Environment.NewLine + output + Environment.NewLine;
                }

                if (Debugger.IsAttached)
                {
                    Console.WriteLine(service);
                }
                else
                {
                    // The true argument appends to the log. The path from ServiceLogPath is first
                    // passed through Helpers.GetUNCPath.
                    using (StreamWriter outFile = new StreamWriter(Helpers.GetUNCPath(LORRIRIA.Properties.Settings.Default.ServiceLogPath), true))
                    {
                        outFile.WriteLine(service);
                        outFile.Close();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Logs out the user, hides the main window instead of closing it, and stops both timers
        /// until the next successful login.
        /// </summary>
        void main_Logout(object sender, EventArgs e)
        {
            Secure.LogoutCurrentUser();
            main.Hide();
            Email.EmailSettingsTestTimer.Stop();

            if (Secure.Settings.IsInactivityLockoutEnabled)
            {
                inactivityTimer.Stop();
            }

            DisplayStandardLogin();
        }

        /// <summary>
        /// passwordCheck is true only when the inactivity lock calls this method.
        /// </summary>
        private void DisplayStandardLogin(bool passwordCheck = false)
        {
            login = new LoginWindow();
            login.IsPasswordCheck = passwordCheck;
            DisplayLogin();
        }

        /// <summary>
        /// Used only right after the admin account has been created, so the login window opens in
        /// admin mode.
        /// </summary>
        private void DisplayFirstTimeLogin()
        {
            login = new LoginWindow();
            login.IsAdminLogin = true;
            DisplayLogin();
        }

        /// <summary>
        /// Makes the login window the MainWindow and closes the tiny window. It writes a start
        /// entry to the audit trail and wires StartWindow to this login window's success event. If
        /// Show throws, the message is printed and swallowed, and no window is left on screen.
        /// </summary>
        private void DisplayLogin()
        {
            if (login == null)
                throw new InvalidOperationException(LORRIRIA.Properties.ExceptionsRes.NoLoginScreenToDisplay);

            Application.Current.MainWindow = login;
            CloseTinyWindow();

            Secure.WriteToAuditTrail(LORRIRIA.Properties.Resources.Start);
            login.LoginSuccessful += new EventHandler(StartWindow);
            try
            {
                login.Show();
            }
            catch (Exception ex)
            {
                var exceptionText = ex.Message;
                Console.WriteLine(exceptionText);
                return;
            }
        }

        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Non-terminating exceptions are ignored here. For terminating ones, logging and
            // shutdown are queued to the dispatcher.
            if (e.IsTerminating)
            {
                // Prevent error reporting form from hanging, instead log and shutdown on dispatcher thread
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    LogException(e.ExceptionObject as Exception);
                    Shutdown();
                }));
            }
        }

        void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // One specific COM error code is marked handled and ignored, and the app keeps
            // running. Every other exception is logged, marked handled and followed by shutdown.
            COMException comException = e.Exception as COMException;
            if (comException != null && comException.ErrorCode == -2147221040)
            {
                e.Handled = true;
                return;
            }

            LogException(e.Exception);
            e.Handled = true;
            Shutdown();
        }

        /// <summary>
        /// Sets the shutdown flag before anything else. It stops realtime reading on devices that
        /// are not IReadingReportingDevice and removes their alarm datasets, stops the email timer,
        /// and shows the error window. ToArray iterates a copy, so changes to DeviceManager.Devices
        /// during the loop do not disturb it.
        /// </summary>
        private void LogException(Exception ex)
        {
            IsShuttingDown = true;

            RealtimeDataset rd = null;

            foreach (var device in DeviceManager.Devices.ToArray())
            {
                if (!(device is IReadingReportingDevice))
                {
                    if (device.IsRealtimeReading)
                    {
                        device.StopRealtime();

                        if ((rd = RealtimeAlarming.RealtimeDatasets.FirstOrDefault(a => a.Dataset.Device.Equals(device))) != null)
                        {
                            RealtimeAlarming.RealtimeDatasets.Remove(rd);
                        }
                    }
                }
            }

            Email.EmailSettingsTestTimer.Stop();

            try
            {
                ErrorHandler errorWindow = new ErrorHandler(ex);
                // The error window becomes MainWindow before main is closed, so closing main does
                // not trigger OnMainWindowClose shutdown while the error is shown.
                Application.Current.MainWindow = errorWindow;
                if (main != null)
                {
                    main.Hide();
                    main.Close();
                }
                errorWindow.ShowDialog();
            }
            catch (Exception error)
            {
                // If the error window cannot be shown, both the original exception and the new one
                // are handed to TrySerializeException.
                ErrorHandler.TrySerializeException(ex);
                ErrorHandler.TrySerializeException(error);
            }
        }

        void Application_Exit(object sender, ExitEventArgs e)
        {
            #region Security
            // The security cleanup runs only if security was enabled, which does not happen when
            // startup stopped before Secure.Enable.
            if (Secure.IsEnabled)
            {
                Secure.WriteToAuditTrail(LORRIRIA.Properties.Resources.ExitAccessText);
                Secure.Settings.PropertyChanged -= Settings_PropertyChanged;
                Secure.Dispose();

                //stop timer for inactivity lockout
                if (Secure.Settings.IsInactivityLockoutEnabled)
                {
                    if (inactivityTimer != null)
                    {
                        inactivityTimer.Stop();
                        inactivityTimer = null;
                    }
                }
            }
            #endregion

            CloudManager.Manager.Logout();

            StatisticsManager.UsageStats.UpdateRunTime(softwareStartTime);
            // Environment.WorkingSet is in bytes and is added to the running total at each exit.
            StatisticsManager.UsageStats.TotalRAMCount += Environment.WorkingSet;

            // The statistics are posted before being saved.
            StatisticsManager.CheckAndPost();
            StatisticsManager.UsageStats.Save();
        }

        /// <summary>
        /// Always returns true. Arguments that arrive before the first login has created the main
        /// window are dropped.
        /// </summary>
        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            if (main != null)
            {
                main.CheckCommandLineArguments(args);
            }

            return true;
        }
    }
}
