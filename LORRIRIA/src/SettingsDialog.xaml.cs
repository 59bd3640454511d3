/*
 * Shows and saves the application's preferences in a modal window. The constructor creates the
 * child view models, then LoadSettings copies stored values from Properties.Settings.Default and
 * Preferences into the controls and into those view models before each tab gets its data context.
 * btnOK_Click validates first, then SaveSettings writes the controls and view models back and
 * saves the settings store. Cancel only reloads that store, so contacts, default flags, default
 * statistics, cleared units, graph resets and layout resets are not reverted: their handlers write
 * to Preferences or save at once. Changing the preferences folder needs confirmation and shuts the
 * application down after saving.
 */
using ActiproSoftware.Windows.Themes;
using VelleNix.Communications;
using MTCommon;
using MTCommon.Extensions;
using ObdaLio;
using LORRIRIA.Email;
using LORRIRIA.Helper_Classes;
using LORRIRIA.PreferenceUI;
using LORRIRIA.PrivateLabel;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Statistics;
using LORRIRIA.Reports.Statistics.StatTypes;
using LORRIRIA.Security;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Windows;
using System.Windows.Input;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for SettingsDialog.xaml
    /// </summary>
    public partial class SettingsDialog : IconlessWindow, ILogin
    {
        /// <summary>
        /// Maps each header mode to its display label. LoadSettings sets the window as its own
        /// DataContext, so bindings can reach it through HeaderModes.
        /// </summary>
        private Dictionary<LORRIRIA.Reports.ViewStateHeaderMode, string> headerModes = new Dictionary<LORRIRIA.Reports.ViewStateHeaderMode, string>()
        { 
            { LORRIRIA.Reports.ViewStateHeaderMode.SerialNumber, LORRIRIA.Properties.Resources.SerialNumberLowercase },
            { LORRIRIA.Reports.ViewStateHeaderMode.DeviceID, LORRIRIA.Properties.Resources.DeviceID },
            { LORRIRIA.Reports.ViewStateHeaderMode.DeviceName, LORRIRIA.Properties.Resources.DeviceNameLowercase },
        };
        public Dictionary<LORRIRIA.Reports.ViewStateHeaderMode, string> HeaderModes { get { return headerModes; } }

        /// <summary>
        /// Keys are the labels shown to the user and values are theme names. LoadSettings selects
        /// comboTheme by these names and SaveSettings reads them back. The system-theme entry
        /// carries VS2008Auto's name, which SaveSettings handles on its own path.
        /// </summary>
        private Dictionary<string, string> themes = new Dictionary<string, string>()
        {
            { OptionsRes.UseSystemTheme , Theme.VS2008Auto.Name },
            { OptionsRes.MetroBlack , Theme.MetroBlack.Name },
            { OptionsRes.MetroDark, Theme.MetroDark.Name },
            { OptionsRes.MetroLight, Theme.MetroLight.Name },
            { OptionsRes.MetroWhite, Theme.MetroWhite.Name },
            { OptionsRes.HighContrast, Theme.HighContrast.Name },
        };
        public Dictionary<string, string> Themes { get { return themes; } }

        /// <summary>
        /// The None entry maps to an empty string, so SaveSettings' concatenation leaves the base
        /// name unchanged: MetroLight plus "" stays MetroLight.
        /// </summary>
        private Dictionary<string, string> themeAccents = new Dictionary<string, string>()
        {
            { LORRIRIA.Properties.Resources.None, string.Empty },
            { ColorsRes.Blue, Theme.AccentBlue.Name },
            { ColorsRes.Cyan, Theme.AccentCyan.Name },
            { ColorsRes.Green, Theme.AccentGreen.Name },
            { ColorsRes.Orange, Theme.AccentOrange.Name },
            { ColorsRes.Purple, Theme.AccentPurple.Name },
            { ColorsRes.Red, Theme.AccentRed.Name },
            { ColorsRes.Indigo, Theme.AccentIndigo .Name },

        };
        public Dictionary<string, string> ThemeAccents { get { return themeAccents; } }

        private Dictionary<TimeFormat, string> timeFormats = new Dictionary<TimeFormat, string>()
        {
            { TimeFormat.System, OptionsRes.UseSystemSettings },
            { TimeFormat.Force24Hour, OptionsRes.Force24HourFormat },
        };
        public Dictionary<TimeFormat, string> TimeFormats { get { return timeFormats; } }


        /// <summary>
        /// Replaced by the collection Preferences.Units returns, both in LoadSettings and after
        /// clearing, and assigned back in SaveSettings.
        /// </summary>
        private ObservableCollection<UnitItem> units = new ObservableCollection<UnitItem>();
        /// <summary>
        /// Holds a deep copy of Preferences.Contacts, so list edits stay local until a handler
        /// writes a fresh deep copy back.
        /// </summary>
        private ObservableCollection<Contact> contacts = new ObservableCollection<Contact>();
        public LORRIRIA.PreferenceUI.CommunicationsPrefsVM CVM { get; private set; }
        public LORRIRIA.PreferenceUI.InteropVM IVM { get; private set; }
        public AlarmAcknowledgementCommentTemplateVM AVM { get; private set; }
        public LORRIRIA.PreferenceUI.CloudVM CloudVM { get; private set; }
        public LORRIRIA.PreferenceUI.EmailTestNotificationSettingsVM EmailTestSettingsVM { get; private set; }
        public Printing.PrintSettingsViewModel GraphPrintSettingsVM { get; private set; }
        public Printing.PrintSettingsViewModel GridPrintSettingsVM { get; private set; }
        public Printing.PrintSettingsViewModel StatisticsPrintSettingsVM { get; private set; }
        /// <summary>
        /// Copied from and back to Preferences.PrintSettings.ShowLegend.
        /// </summary>
        public bool ShowLegend { get; set; }

        /// <summary>
        /// Set by txtPrefDir_TextChanged when the folder text no longer matches the stored PrefDir.
        /// It makes btnOK_Click validate the folder and confirm a shutdown before saving.
        /// </summary>
        private bool showPrefWarning;

        /// <summary>
        /// The view models must exist before LoadSettings runs, because it calls LoadSettings on
        /// each of them. CloudVM and EmailTestSettingsVM share one ViewService bound to this
        /// window, and CloudVM also receives the window itself.
        /// </summary>
        public SettingsDialog()
        {
            InitializeComponent();
            CVM = new LORRIRIA.PreferenceUI.CommunicationsPrefsVM();
            IVM = new LORRIRIA.PreferenceUI.InteropVM();
            AVM = new AlarmAcknowledgementCommentTemplateVM();
            var viewService = new ViewService(this);
            CloudVM = new LORRIRIA.PreferenceUI.CloudVM(viewService, this);
            EmailTestSettingsVM = new LORRIRIA.PreferenceUI.EmailTestNotificationSettingsVM(viewService);

            LoadSettings();

            CommunicationsSettingsTab.DataContext = CVM;
            InteropSettingsTab.DataContext = IVM;
            AlarmsTab.DataContext = AVM;
            EmailTestSettingsPanel.DataContext = EmailTestSettingsVM;
            // The permission check and the cloud-service check are independent: one decides
            // visibility, the other whether CloudVM becomes the tab's data context.
            if (!Secure.CurrentUserHasPermission(UserPermissions.ManageCloudOptions))
            {
                CloudTab.Visibility = Visibility.Collapsed;
            }
            if (PrivateLabel.PrivateLabel.LabelingInformation.CloudInfo.HasCloudService)
            {
                CloudTab.DataContext = CloudVM;
            }
        }

        private void LoadSettings()
        {
            // The tab binds directly to the collection Preferences returns, so unit edits act on
            // that object rather than on a copy.
            tabUnits.DataContext = units = Preferences.Units;
            lstContacts.ItemsSource = contacts = Preferences.Contacts.DeepCopy();

            txtPrefDir.Text = Properties.Settings.Default.PrefDir;
            txtAlarmLogDir.Text = Properties.Settings.Default.AlarmLogDir;

            var theme = Properties.Settings.Default.CurrentThemeName;
            var themeAccent = Properties.Settings.Default.CurrentThemeAccent;

            // Blank or "Auto" (what SaveSettings writes when no theme is selected) shows as
            // MetroLight with no accent. A stored VS2008Auto selects the system-theme entry.
            if (string.IsNullOrWhiteSpace(theme) || theme == "Auto")
            {
                theme = Theme.MetroLight.Name;
                themeAccent = string.Empty;
            }

            comboTheme.SelectedValue = theme;
            comboThemeAccent.SelectedValue = themeAccent;

            var password = Properties.Settings.Default.SMTPPassword;
            // PassE marks the stored password as encrypted. SaveSettings and the email test always
            // store it encrypted and set the flag.
            if (Properties.Settings.Default.PassE) password = password.Decrypt();
            txtSMTPPassword.Password = password;

            var curCulture = Properties.Settings.Default.Culture;
            // The culture is stored as an LCID, which SaveSettings writes from the selected
            // CultureInfo, so the int constructor rebuilds it.
            var configCulture = new CultureInfo(curCulture);
            // A supported culture is selected as stored. Otherwise cultures are matched on the
            // two-letter language only, so a stored region variant selects the first supported
            // culture of that language. With no match, en-US is used.
            var culture = LocalizationHelpers.SupportedCultures.FirstOrDefault(a => a.LCID == configCulture.LCID) ?? LocalizationHelpers.SupportedCultures.FirstOrDefault(a => (a as System.Globalization.CultureInfo).TwoLetterISOLanguageName.Equals(configCulture.TwoLetterISOLanguageName, StringComparison.InvariantCultureIgnoreCase));
            if (culture == null) culture = new CultureInfo("en-US");
            comboLanguages.SelectedValue = culture;

            LoadGraphNamingInclude();

            CVM.LoadSettings();
            IVM.LoadSettings();
            CloudVM.LoadSettings();
            EmailTestSettingsVM.LoadSettings();

            var printOptions = Preferences.PrintSettings;

            this.ShowLegend = printOptions.ShowLegend;
            // The Grid and Statistics view models reuse the Graph view model's AvailablePageSizes,
            // so all three offer the same page-size list.
            this.GraphPrintSettingsVM = new Printing.PrintSettingsViewModel(printOptions.GetSettings(ReportType.Graph));
            this.GridPrintSettingsVM = new Printing.PrintSettingsViewModel(printOptions.GetSettings(ReportType.Grid), GraphPrintSettingsVM.AvailablePageSizes);
            this.StatisticsPrintSettingsVM = new Printing.PrintSettingsViewModel(printOptions.GetSettings(ReportType.Statistics), GraphPrintSettingsVM.AvailablePageSizes);

            // Assigned last, after the print view models exist, so bindings that evaluate on this
            // context read the new objects.
            this.DataContext = this;
        }

        /// <summary>
        /// PrefDir is not written here. btnOK_Click stores it first when the folder changed.
        /// </summary>
        private void SaveSettings()
        {
            Properties.Settings.Default.AlarmLogDir = txtAlarmLogDir.Text;
            Properties.Settings.Default.SMTPPassword = txtSMTPPassword.Password.Encrypt();
            Properties.Settings.Default.PassE = true;

            var theme = comboTheme.SelectedValue?.ToString();
            if (string.IsNullOrWhiteSpace(theme))
            {
                // An empty selection stores "Auto", which LoadSettings turns back into MetroLight
                // with no accent.
                Properties.Settings.Default.CurrentTheme = -1;
                Properties.Settings.Default.CurrentThemeName = "Auto";
                Properties.Settings.Default.CurrentThemeAccent = string.Empty;

                ThemeManager.CurrentTheme = "Auto";
            }
            else if (theme == Theme.VS2008Auto.Name)
            {
                Properties.Settings.Default.CurrentThemeName = theme;
                Properties.Settings.Default.CurrentThemeAccent = string.Empty;

                // Automatic themes are registered only when none are registered yet. This branch
                // sets neither ThemeManager.CurrentTheme nor the CurrentTheme setting.
                if (!ThemeManager.HasAutomaticThemes)
                {
                    ThemeManager.RegisterAutomaticThemes(Theme.MetroWhite.Name, Theme.MetroDark.Name, Theme.HighContrast.Name);
                }
            }
            else
            {
                // The chosen theme is saved as it is. The accent is appended only to MetroLight
                // and MetroWhite, so HighContrast and the Metro dark themes never get one.
                var themeAccent = comboThemeAccent.SelectedValue?.ToString();

                // An explicit theme unregisters any automatic themes before it is applied.
                if (ThemeManager.HasAutomaticThemes)
                {
                    ThemeManager.UnregisterAutomaticThemes();
                }

                if (theme == Theme.MetroLight.Name || theme == Theme.MetroWhite.Name)
                {
                    // The active theme name is the base name followed by the accent name.
                    ThemeManager.CurrentTheme = theme + themeAccent;
                }
                else
                {
                    ThemeManager.CurrentTheme = theme;
                }

                // Base theme and accent are stored apart so that LoadSettings can select each
                // combo box by its own value.
                Properties.Settings.Default.CurrentThemeName = theme;
                Properties.Settings.Default.CurrentThemeAccent = themeAccent;
                Properties.Settings.Default.CurrentTheme = -1;
            }


            Preferences.Units = units;

            var culture = comboLanguages.SelectedValue as CultureInfo;
            if (culture != null)
                Properties.Settings.Default.Culture = culture.LCID;

            // Each checked box adds its flag. For example, with only Serial and DL Date checked
            // the stored int is Serial | DownloadDate, which LoadGraphNamingInclude splits back
            // into the two check boxes.
            Properties.Settings.Default.GraphNamingInclude = (int)((cbTitleDeviceType.IsChecked == true ? GraphNamingInclude.Type : 0)
                | (cbTitleSerial.IsChecked == true ? GraphNamingInclude.Serial : 0)
                | (cbTitleDeviceID.IsChecked == true ? GraphNamingInclude.ID : 0)
                | (cbTitleDLDate.IsChecked == true ? GraphNamingInclude.DownloadDate : 0));

            CVM.SaveChanges();
            // Runs after CVM.SaveChanges, so CommManager.EnabledInterfaces is rebuilt from the
            // Allow*Search settings as they stand at that point.
            chkInterfaceSelection_Changed(this, null);
            IVM.SaveChanges();
            CloudVM.SaveChanges();
            EmailTestSettingsVM.SaveChanges();
            Preferences.AlarmCommentTemplates = AVM.Items;

            // The print settings are read, changed and assigned back, so the
            // Preferences.PrintSettings setter runs with the updated object.
            var printOptions = Preferences.PrintSettings;

            printOptions.ShowLegend = this.ShowLegend;
            printOptions.UpdateSettings(ReportType.Graph, GraphPrintSettingsVM.GetOptions());
            printOptions.UpdateSettings(ReportType.Grid, GridPrintSettingsVM.GetOptions());
            printOptions.UpdateSettings(ReportType.Statistics, StatisticsPrintSettingsVM.GetOptions());
            Preferences.PrintSettings = printOptions;

            Properties.Settings.Default.Save();
            // Runs after Save, passing the alarm log folder taken from txtAlarmLogDir above.
            RealtimeAlarming.UpdateLogPath(Properties.Settings.Default.AlarmLogDir);
        }

        /// <summary>
        /// Checks run in this order: unit ranges, then email test recipients, then the preferences
        /// folder if it changed. Any failure shows a message and leaves the dialog open without
        /// saving.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (!ValidateUnitScales()) return;
            if (EmailTestSettingsVM.IsAutoTestEnabled && !EmailTestSettingsVM.Recipients.Any())
            {
                MessageBox.Show(LORRIRIA.Properties.Resources.PleaseSelectAtLeastOneRecipient, WorkflowsRes.NoRecipientSelected, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (showPrefWarning)
            {
                // A trailing backslash is appended, so the folder stored on confirmation always
                // ends in one. For example, C:\Prefs becomes C:\Prefs\.
                var folder = txtPrefDir.Text;
                if (!folder.EndsWith("\\"))
                    folder += "\\";

                try
                {
                    // The result is discarded. The call only sorts bad input into a permission
                    // error (SecurityException) and any other format error, each with its own
                    // message.
                    Path.GetFullPath(folder);
                }
                catch (Exception ex)
                {
                    if (ex is SecurityException)
                        MessageBox.Show(OptionsRes.NoPreferencesFolderPermission, OptionsRes.InsufficientFolderPermissions, MessageBoxButton.OK, MessageBoxImage.Error);
                    else
                        MessageBox.Show(OptionsRes.PreferencesFolderInvalidFormat, OptionsRes.InvalidPreferencesFolder, MessageBoxButton.OK, MessageBoxImage.Error);

                    return;
                }

                // Relative paths are rejected even when GetFullPath accepted them.
                if (!Path.IsPathRooted(folder))
                {
                    MessageBox.Show(OptionsRes.ThePreferencesFolderMustBeAFullPath, OptionsRes.InvalidPreferencesFolder, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                if (!Directory.Exists(folder))
                {
                    MessageBox.Show(OptionsRes.PreferencesFolderDoesNotExist, OptionsRes.InvalidPreferencesFolder, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // Rejects a target that is not a directory or that carries the ReadOnly attribute.
                var attr = File.GetAttributes(folder);
                if ((attr & FileAttributes.Directory) != FileAttributes.Directory || (attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    MessageBox.Show(OptionsRes.PreferencesFolderNotAFolderOrReadOnly, OptionsRes.InvalidPreferencesFolder, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // Yes stores the new folder, saves everything and requests shutdown. No returns
                // and leaves the dialog open with nothing saved.
                if (MessageBox.Show(OptionsRes.ConfirmCloseAfterPreferencesFolderChanged, OptionsRes.PreferencesFolderChanged, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    Properties.Settings.Default.PrefDir = folder;
                    SaveSettings();
                    Application.Current.Shutdown();
                }
                else
                {
                    return;
                }
            }

            // Reached when the folder is unchanged, and also after the Yes branch above, because
            // that branch does not return.
            SaveSettings();

            CloudVM.Dispose();

            // Setting DialogResult to true closes the modal dialog and reports acceptance to the
            // caller.
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Discards values assigned to Properties.Settings.Default since the last Save, such as
            // the SMTP password written by the email test.
            Properties.Settings.Default.Reload();
            CloudVM.Dispose();
        }

        /// <summary>
        /// Only units with ApplyScale set are checked, and the first invalid one stops the check.
        /// Min must be strictly below Max, so Min 10 with Max 10 is rejected.
        /// </summary>
        private bool ValidateUnitScales()
        {
            foreach (var unitScale in units.Where(a => a.ApplyScale))
            {
                if (unitScale.Min >= unitScale.Max)
                {
                    MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.InvalidValueRangeMessageFormat, unitScale.Name), LORRIRIA.Properties.Resources.InvalidValueRange);
                    return false;
                }
            }

            return true;
        }

        private void listUnitCategories_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Clears every selection as soon as it is made. The resulting second SelectionChanged
            // sets -1 again, with no further effect.
            listUnitCategories.SelectedIndex = -1;
        }

        private void btnClearUnits_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(OptionsRes.ConfirmClearUnitPreferences, LORRIRIA.Properties.Resources.AreYouSure, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // Clears the current collection, stores it, and then rebinds the tab to whatever
                // Preferences.Units now returns. Nulling the DataContext first makes the bindings
                // refresh even if the same object comes back.
                units.Clear();
                Preferences.Units = units;
                tabUnits.DataContext = null;
                tabUnits.DataContext = units = Preferences.Units;
            }
        }

        private void AddContact_Click(object sender, RoutedEventArgs e)
        {
            var contactDialog = new ContactDialog();
            contactDialog.Owner = this;

            var result = contactDialog.ShowDialog();
            // ShowDialog returns a nullable bool, and Value reads it directly. On true the new
            // contact is stored in Preferences at once.
            if (result.Value)
            {
                contacts.Add(contactDialog.Contact);
                Preferences.Contacts = contacts.DeepCopy();
            }
        }

        private void RemoveContact_Click(object sender, RoutedEventArgs e)
        {
            if (lstContacts.SelectedItems.Count > 0)
            {
                var index = lstContacts.SelectedIndex;
                // The selection is copied first because removing contacts changes SelectedItems
                // during the loop.
                var items = new Contact[lstContacts.SelectedItems.Count];
                lstContacts.SelectedItems.CopyTo(items, 0);

                if (MessageBox.Show(OptionsRes.ConfirmDeleteContacts, LORRIRIA.Properties.Resources.AreYouSure, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    foreach (Contact contact in items)
                    {
                        contacts.Remove(contact);
                    }
                    Preferences.Contacts = contacts.DeepCopy();

                    // Reselects the position of the first removed contact when it still exists.
                    // For example, with 5 contacts and indexes 1 and 2 removed, 3 remain and index
                    // 1 is selected.
                    if (lstContacts.Items.Count > index)
                        lstContacts.SelectedIndex = index;

                    lstContacts.Focus();
                }
            }
        }

        private void ContactItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only left-button double-clicks open the editor.
            if (e.ChangedButton != MouseButton.Left)
                return;

            EditContact();
        }

        private void EditContact_Click(object sender, RoutedEventArgs e)
        {
            EditContact();
        }

        /// <summary>
        /// The dialog receives the contact object from the local list. On cancel, the list is
        /// rebuilt from a fresh copy of Preferences.Contacts, dropping any changes the dialog made
        /// to that object, and the same index is reselected.
        /// </summary>
        private void EditContact()
        {
            var index = lstContacts.SelectedIndex;

            if (index >= 0)
            {
                var contact = new ContactDialog(contacts[index]);
                contact.Owner = this;
                if (contact.ShowDialog().Value)
                {
                    // The edited contact replaces the entry at its index. The list is refreshed
                    // and then stored in Preferences.
                    contacts[index] = contact.Contact;
                    lstContacts.Items.Refresh();

                    Preferences.Contacts = contacts.DeepCopy();
                }
                else
                {
                    lstContacts.ItemsSource = contacts = Preferences.Contacts.DeepCopy();
                    lstContacts.SelectedIndex = index;
                }
            }
        }

        private void btnGraphReset_Click(object sender, RoutedEventArgs e)
        {
            var result = MessageBox.Show(OptionsRes.ConfirmResetGraphSettings, LORRIRIA.Properties.Resources.AreYouSure, MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                // Each value is reset to the default declared for that setting, parsed from its
                // DefaultValue string. GridBG is rebuilt by color name.
                Properties.Settings.Default.Time24Hour = bool.Parse(Properties.Settings.Default.Properties["Time24Hour"].DefaultValue.ToString());
                Properties.Settings.Default.TimeUTC = bool.Parse(Properties.Settings.Default.Properties["TimeUTC"].DefaultValue.ToString());
                Properties.Settings.Default.TimeUTCAbbrev = bool.Parse(Properties.Settings.Default.Properties["TimeUTCAbbrev"].DefaultValue.ToString());
                Properties.Settings.Default.GraphTitleNamingMethod = int.Parse(Properties.Settings.Default.Properties["GraphTitleNamingMethod"].DefaultValue.ToString());
                Properties.Settings.Default.GraphNamingInclude = int.Parse(Properties.Settings.Default.Properties["GraphNamingInclude"].DefaultValue.ToString());
                Properties.Settings.Default.GridBG = Color.FromName(Properties.Settings.Default.Properties["GridBG"].DefaultValue.ToString());
                Properties.Settings.Default.LineThickness = int.Parse(Properties.Settings.Default.Properties["LineThickness"].DefaultValue.ToString());
                // The reset is saved at once, so Cancel's Reload keeps it. Only the title check
                // boxes are re-read here.
                Properties.Settings.Default.Save();
                LoadGraphNamingInclude();
            }
        }

        /// <summary>
        /// The title check boxes show the bits of GraphNamingInclude; SaveSettings writes them back.
        /// </summary>
        private void LoadGraphNamingInclude()
        {
            var include = (GraphNamingInclude)Properties.Settings.Default.GraphNamingInclude;
            cbTitleDeviceType.IsChecked = include.HasFlag(GraphNamingInclude.Type);
            cbTitleSerial.IsChecked = include.HasFlag(GraphNamingInclude.Serial);
            cbTitleDeviceID.IsChecked = include.HasFlag(GraphNamingInclude.ID);
            cbTitleDLDate.IsChecked = include.HasFlag(GraphNamingInclude.DownloadDate);
        }

        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            var aboutWindow = new AboutDialog();
            aboutWindow.Owner = this;
            aboutWindow.ShowDialog();
        }

        private void btnTestEmailSettings_Click(object sender, RoutedEventArgs e)
        {
            //update the password here because if they haven't OK'd any prior changes to settings, it won't be done yet.
            Properties.Settings.Default.SMTPPassword = txtSMTPPassword.Password.Encrypt();
            Properties.Settings.Default.PassE = true;

            // The cursor is captured before the address prompt. Cancelling the prompt returns
            // before the wait cursor is set, and finally restores the captured cursor on success
            // and on failure.
            var cursor = Mouse.OverrideCursor;
            var inputDlg = new InputDialog(LORRIRIA.Properties.Resources.SendEmailToColon, OptionsRes.TestEmail);
            if (!inputDlg.ShowDialog().GetValueOrDefault(false)) return;

            try
            {
                var email = inputDlg.Input;
                Mouse.OverrideCursor = Cursors.Wait;

                EmailHelper.Send(email, OptionsRes.TestEmail, OptionsRes.SuccessfulEmailSettingsSetupEmailMessage, false);

                MessageBox.Show(OptionsRes.TestEmailSentSuccessfully);
            }
            catch (Exception ex)
            {
                // Send failures are reported with the exception's inner message and leave the
                // dialog open.
                MessageBox.Show(string.Format(OptionsRes.TestEmailCouldNotBeSentFormat, ex.GetInnerMessage()), OptionsRes.TestEmailFailed, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                Mouse.OverrideCursor = cursor;
            }
        }

        private void btnBrowsePrefDir_Click(object sender, RoutedEventArgs e)
        {
            var folder = SelectFolder();
            if (!string.IsNullOrWhiteSpace(folder))
            {
                txtPrefDir.Text = folder;
            }
        }

        private void txtPrefDir_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Trailing backslashes and letter case are ignored. For example, C:\Prefs\ against a
            // stored c:\prefs counts as unchanged and hides the warning.
            if (!txtPrefDir.Text.TrimEnd('\\').Equals(Properties.Settings.Default.PrefDir.TrimEnd('\\'), StringComparison.InvariantCultureIgnoreCase))
            {
                showPrefWarning = true;
                lblPrefWarning.Visibility = Visibility.Visible;
            }
            else
            {
                showPrefWarning = false;
                lblPrefWarning.Visibility = Visibility.Collapsed;
            }
        }

        private void btnSetDefaultFlags_Click(object sender, RoutedEventArgs e)
        {
            // The dialog edits a copy. When no flags exist, one starter flag is added, named Flag
            // followed by 1 with a value of 50 (0.5 × 100). The copy replaces the stored flags
            // only when the dialog returns true.
            var flags = Preferences.CoolingFlags.DeepCopy();
            if (flags.Flags.Count == 0) flags.Flags.Add(new CoolingFlag(LORRIRIA.Properties.CoolingFlagsRes.Flag + 1, 0.5 * 100));

            CoolingFlagsDialog flagsDlg = new CoolingFlagsDialog(flags);
            flagsDlg.EditingDefault = true;
            if (flagsDlg.ShowDialog().GetValueOrDefault(false))
            {
                Preferences.CoolingFlags = flags;
            }
        }

        private void btnClearLayout_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(OptionsRes.ConfirmResetScreenLayout, OptionsRes.ConfirmResetLayout, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // The file is deleted only if it exists. When deletion fails, an error is shown
                // only if the folder and the file are both still there.
                if (File.Exists(Preferences.PrefDir + gb.A(1023732628)))
                {
                    try
                    {
                        File.Delete(Preferences.PrefDir + gb.A(1023732628));
                    }
                    catch (Exception ex)
                    {
                        if (Directory.Exists(Preferences.PrefDir))
                        {
                            if (File.Exists(Preferences.PrefDir + gb.A(1023732628)))
                            {
                                MessageBox.Show(string.Format(LORRIRIA.Properties.Resources.UnableToResetLayoutFormat, ex.Message), OptionsRes.UnableToResetLayout, MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                    }
                }

                // Set whenever the user confirms, even if the file could not be deleted.
                Preferences.SaveLayoutOnExit = false;
            }
        }

        /// <summary>
        /// Builds the interface flags from the three Allow*Search settings. For example, with
        /// serial and USB allowed and Bluetooth not, the result is COM | USB.
        /// </summary>
        private void chkInterfaceSelection_Changed(object sender, RoutedEventArgs e)
        {
            // Update Enabled Interfaces
            var enabledInterfaces = SearchInterfaces.None;
            if (Properties.Settings.Default.AllowSerialSearch)
                enabledInterfaces |= SearchInterfaces.COM;
            if (Properties.Settings.Default.AllowUSBSearch)
                enabledInterfaces |= SearchInterfaces.USB;
            if (Properties.Settings.Default.AllowBluetoothSearch)
                enabledInterfaces |= SearchInterfaces.Bluetooth;

            CommManager.EnabledInterfaces = enabledInterfaces;
        }

        private void DefaultStats_Click(object sender, RoutedEventArgs e)
        {
            // The dialog's result is ignored. The view model's items are always deep-copied into
            // Preferences.DefaultStatistics once it closes.
            var statVM = new DefaultStatisticsManagementVM();
            var diag = new ItemManagementDialog()
            {
                DataContext = statVM,
                Owner = this
            };
            diag.ShowDialog();

            Preferences.DefaultStatistics = new ObservableCollection<Statistic>(statVM.Items.Select(a => a.Item)).DeepCopy();
        }

        /// <summary>
        /// Implements ILogin by returning the text of the password box.
        /// </summary>
        public string GetPassword()
        {
            return this.txtPassword.Password;
        }

        public void ClearPassword()
        {
            this.txtPassword.Password = string.Empty;
        }

        private void btnBrowseAlarmLogDir_Click(object sender, RoutedEventArgs e)
        {
            var folder = SelectFolder();
            if (!string.IsNullOrWhiteSpace(folder))
            {
                txtAlarmLogDir.Text = folder;
            }
        }

        /// <summary>
        /// Reopens the browser each time a read-only folder is picked. Cancel returns an empty
        /// string, and callers treat that as no change.
        /// </summary>
        private string SelectFolder()
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
            fbd.Description = LORRIRIA.Properties.Resources.SelectFolder;
            fbd.ShowNewFolderButton = true;
            bool valid = true;
            string folder = string.Empty;
            do
            {
                valid = true;
                if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    folder = fbd.SelectedPath;
                    var attr = new DirectoryInfo(folder).Attributes;
                    // Check to see if the folder is read only
                    if ((attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        valid = false;
                        MessageBox.Show(OptionsRes.SelectedFolderIsReadOnly);
                    }
                }
                else
                {
                    folder = string.Empty;
                    break;
                }
            } while (!valid);

            return folder;
        }
    }
}
