/*
 * Builds the ribbon commands for signing, locking and unlocking reports, changing the password,
 * security settings and logging out, each kept in a static field and exposed through a read-only
 * property. On first read a getter creates its command from a name, the Ribbon type as owner, a
 * label from a resource table and image paths, stores it, then attaches three localization
 * bindings through LocalizationHelpers. Later reads return that stored instance, so the bindings
 * are attached once per command. No getter depends on another, so the properties can be read in
 * any order.
 */
using ActiproSoftware.Windows.Controls.Ribbon.Input;
using ActiproSoftware.Windows.Controls.Ribbon;
using LORRIRIA.Properties;

namespace LORRIRIA
{
    /// <summary>
    /// Ribbon commands for the security features. Each one is created on first access and then
    /// reused, so every ribbon control bound to it shares a single instance.
    /// </summary>
    public static class SecureCommands
    {
        /// <summary>
        /// Null until Sign is first read; after that it holds the one command the getter returns.
        /// </summary>
        static RibbonCommand sign;
        public static RibbonCommand Sign
        {
            get
            {
                // Building the command only once also keeps the localization bindings below from
                // being attached more than once.
                if (sign == null) {
                    // The label argument is the Resources.Sign text as it reads at the moment of
                    // first access. Both image arguments use the same pack URI, which names a
                    // resource inside the MT assembly rather than a file on disk.
                    sign = new RibbonCommand("SignReport", typeof(Ribbon),
                        Resources.Sign, "pack://application:,,,/MT;component/Graphics/Tasks.PNG",
                        "pack://application:,,,/MT;component/Graphics/Tasks.PNG", string.Empty);
                    // The label the ribbon shows (the command's Text) is bound to its Resources text,
                    // so it follows the language; the binding reads the Resources table only.
                    LocalizationHelpers.BindLocalizedStringToObject(sign, nameof(Resources.Sign), nameof(sign.Text));
                    // The Description and ToolTipText calls pass the same two fixed string pairs
                    // in all six getters, so these two lines form one repeated pattern across the
                    // class.
                    LocalizationHelpers.BindLocalizedStringToObject(sign, "Description", "Resources");
                    LocalizationHelpers.BindLocalizedStringToObject(sign, "ToolTipText", "SecurityRes");
                }
                return sign;
            }
        }

        /// <summary>
        /// Named lockReport rather than after its property; null until Lock is first read.
        /// </summary>
        static RibbonCommand lockReport;
        public static RibbonCommand Lock
        {
            get
            {
                if (lockReport == null) {
                    // Same construction as Sign, with the command name "Lock" and the secure-lock
                    // image given for both image arguments.
                    lockReport = new RibbonCommand("Lock", typeof(Ribbon),
                        Resources.Lock, "pack://application:,,,/MT;component/Graphics/Secure_Lock.png",
                        "pack://application:,,,/MT;component/Graphics/Secure_Lock.png", string.Empty);
                    LocalizationHelpers.BindLocalizedStringToObject(lockReport, nameof(Resources.Lock), nameof(lockReport.Text));
                    LocalizationHelpers.BindLocalizedStringToObject(lockReport, "Description", "Resources");
                    LocalizationHelpers.BindLocalizedStringToObject(lockReport, "ToolTipText", "SecurityRes");
                }
                return lockReport;
            }
        }

        static RibbonCommand unlockReport;
        public static RibbonCommand Unlock
        {
            get
            {
                if (unlockReport == null) {
                    // Mirrors Lock, using the name "Unlock", the Resources.Unlock label and the
                    // unlock image.
                    unlockReport = new RibbonCommand("Unlock", typeof(Ribbon),
                        Resources.Unlock, "pack://application:,,,/MT;component/Graphics/Secure_Unlock.png",
                        "pack://application:,,,/MT;component/Graphics/Secure_Unlock.png", string.Empty);
                    LocalizationHelpers.BindLocalizedStringToObject(unlockReport, nameof(Resources.Unlock), nameof(unlockReport.Text));
                    LocalizationHelpers.BindLocalizedStringToObject(unlockReport, "Description", "Resources");
                    LocalizationHelpers.BindLocalizedStringToObject(unlockReport, "ToolTipText", "SecurityRes");
                }
                return unlockReport;
            }
        }

        static RibbonCommand changePassword;
        public static RibbonCommand ChangePassword
        {
            get
            {
                if (changePassword == null) {
                    // Unlike the other commands, the label is read from SecurityRes rather than
                    // Resources, and no call binds Text through nameof; the first binding uses the
                    // fixed key "HeaderText" instead.
                    changePassword = new RibbonCommand("ChangePassword", typeof(Ribbon),
                        SecurityRes.ChangePassword, "pack://application:,,,/MT;component/Graphics/ChangePassword.png",
                        "pack://application:,,,/MT;component/Graphics/ChangePassword.png", string.Empty);
                    // Its label is a SecurityRes text, which the binding does not read, so it keeps
                    // the label given above.
                    LocalizationHelpers.BindLocalizedStringToObject(changePassword, "HeaderText", "SecurityRes");
                    LocalizationHelpers.BindLocalizedStringToObject(changePassword, "Description", "Resources");
                    LocalizationHelpers.BindLocalizedStringToObject(changePassword, "ToolTipText", "SecurityRes");
                }
                return changePassword;
            }
        }

        /// <summary>
        /// Stays null until SecuritySettings is read, following the same check-then-create step as
        /// the other getters.
        /// </summary>
        static RibbonCommand securitySettings;
        public static RibbonCommand SecuritySettings
        {
            get
            {
                if (securitySettings == null)
                {
                    // No image paths are passed, so this command shows no icon, unlike the other
                    // commands.
                    securitySettings = new RibbonCommand("SecuritySettings", typeof(Ribbon),
                        Resources.SecuritySettings, string.Empty, string.Empty, string.Empty);
                    // The Text binding follows the same pattern as the other commands even though
                    // this command has no image.
                    LocalizationHelpers.BindLocalizedStringToObject(securitySettings, nameof(Resources.SecuritySettings), nameof(securitySettings.Text));
                    LocalizationHelpers.BindLocalizedStringToObject(securitySettings, "Description", "Resources");
                    LocalizationHelpers.BindLocalizedStringToObject(securitySettings, "ToolTipText", "SecurityRes");
                }
                return securitySettings;
            }
        }

        /// <summary>
        /// Backing field for LogOut, filled on its first read.
        /// </summary>
        static RibbonCommand logOut;
        public static RibbonCommand LogOut
        {
            get
            {
                if (logOut == null) {
                    // Built with the command name "LogOut", the Resources.LogOut label and the
                    // LogOut image for both image arguments.
                    logOut = new RibbonCommand("LogOut", typeof(Ribbon),
                        Resources.LogOut, "pack://application:,,,/MT;component/Graphics/LogOut.png",
                        "pack://application:,,,/MT;component/Graphics/LogOut.png", string.Empty);
                    LocalizationHelpers.BindLocalizedStringToObject(logOut, nameof(Resources.LogOut), nameof(logOut.Text));
                    LocalizationHelpers.BindLocalizedStringToObject(logOut, "Description", "Resources");
                    LocalizationHelpers.BindLocalizedStringToObject(logOut, "ToolTipText", "SecurityRes");
                }
                // Returns the stored command; only the first read built it and attached its three
                // bindings.
                return logOut;
            }
        }
    }
}
