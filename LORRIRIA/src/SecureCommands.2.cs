using ActiproSoftware.Windows.Controls.Ribbon.Input;
using LORRIRIA;

namespace LORRIRIA
{
    /// <summary>
    /// This static helper class is to configure all the security commands.
    /// </summary>
    public static class SecureCommands
    {
        #region Declarations
        /// <summary>
        /// The instance for the sign action.
        /// </summary>
        private static RibbonCommand sign;
        /// <summary>
        /// The instance for the lock action.
        /// </summary>
        private static RibbonCommand lockReport;
        /// <summary>
        /// The instance for the unlock action.
        /// </summary>
        private static RibbonCommand unlockReport;
        /// <summary>
        /// The instance for the change password action.
        /// </summary>
        private static RibbonCommand changePassword;
        /// <summary>
        /// The instance for the security settings.
        /// </summary>
        private static RibbonCommand securitySettings;
        /// <summary>
        /// The instance for the log out action.
        /// </summary>
        private static RibbonCommand logOut;

        #endregion

        #region Property Methods

        /// <summary>
        /// Gets the RibbonCommand instance for the view Sign action.
        /// </summary>
        /// <value>The Sign instance.</value>
        public static RibbonCommand Sign
        {
            get
            {
                // The check is on the field only, so the constructor and bindings below run once
                // per application domain unless the field is reset.
                if (sign == null)
                {
                    // The command is created on first access and cached in the static field, so
                    // every ribbon element using Sign shares one instance. Its owner type is the
                    // Ribbon class, not this class.
                    sign = new RibbonCommand(StringResolver.GetString(1311440384), typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), string.Empty, StringResolver.GetString(1311416722), StringResolver.GetString(1311416776), string.Empty);
                    // Binding only runs once, on the first access, because it sits inside the null
                    // check. A value bound here stays on the shared instance for every later
                    // caller.
                    LocalizationHelpers.BindLocalizedStringToObject(sign, StringResolver.GetString(1311416382), StringResolver.GetString(1311471063));
                    LocalizationHelpers.BindLocalizedStringToObject(sign, StringResolver.GetString(1311416391), StringResolver.GetString(1311468554));
                    LocalizationHelpers.BindLocalizedStringToObject(sign, StringResolver.GetString(1311416429), StringResolver.GetString(1311470609));
                }

                // Never returns null, since the field is assigned just above whenever it was null.
                return sign;
            }
        }

        /// <summary>
        /// Gets the RibbonCommand instance for the view Lock action.
        /// </summary>
        /// <value>The Lock instance.</value>
        public static RibbonCommand Lock
        {
            get
            {
                // Same lazy pattern as Sign: built on first access, then the cached instance is
                // returned unchanged.
                if (lockReport == null)
                {
                    lockReport = new RibbonCommand(StringResolver.GetString(1311416501), typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), string.Empty, StringResolver.GetString(1311416510), StringResolver.GetString(1311416555), string.Empty);
                    // The three bindings must follow construction, since they target the instance
                    // just assigned to the field.
                    LocalizationHelpers.BindLocalizedStringToObject(lockReport, StringResolver.GetString(1311416148), StringResolver.GetString(1311471063));
                    LocalizationHelpers.BindLocalizedStringToObject(lockReport, StringResolver.GetString(1311416189), StringResolver.GetString(1311468554));
                    LocalizationHelpers.BindLocalizedStringToObject(lockReport, StringResolver.GetString(1311416195), StringResolver.GetString(1311470609));
                }

                return lockReport;
            }
        }

        /// <summary>
        /// Gets the RibbonCommand instance for the view Unlock action.
        /// </summary>
        /// <value>The Unlock instance.</value>
        public static RibbonCommand Unlock
        {
            get
            {
                // Same lazy pattern: the first caller builds the command and later callers get the
                // same object.
                if (unlockReport == null)
                {
                    unlockReport = new RibbonCommand(StringResolver.GetString(1311379484), typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), string.Empty, StringResolver.GetString(1311416235), StringResolver.GetString(1311415832), string.Empty);
                    // Uses the same three shared second arguments as the other commands, paired
                    // with keys specific to Unlock.
                    LocalizationHelpers.BindLocalizedStringToObject(unlockReport, StringResolver.GetString(1311415881), StringResolver.GetString(1311471063));
                    LocalizationHelpers.BindLocalizedStringToObject(unlockReport, StringResolver.GetString(1311415952), StringResolver.GetString(1311468554));
                    LocalizationHelpers.BindLocalizedStringToObject(unlockReport, StringResolver.GetString(1311415992), StringResolver.GetString(1311470609));
                }

                return unlockReport;
            }
        }
        
        /// <summary>
        /// Gets the RibbonCommand instance for the view ChangePassword action.
        /// </summary>
        /// <value>The ChangePassword instance.</value>
        public static RibbonCommand ChangePassword
        {
            get
            {
                // Built once on first access and cached, like the other commands.
                if (changePassword == null)
                {
                    changePassword = new RibbonCommand(StringResolver.GetString(1311377675), typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), string.Empty, StringResolver.GetString(1311416002), StringResolver.GetString(1311415610), string.Empty);
                    // The three bindings are applied in the same order as in every other command
                    // of this class.
                    LocalizationHelpers.BindLocalizedStringToObject(changePassword, StringResolver.GetString(1311415698), StringResolver.GetString(1311471063));
                    LocalizationHelpers.BindLocalizedStringToObject(changePassword, StringResolver.GetString(1311415717), StringResolver.GetString(1311468554));
                    LocalizationHelpers.BindLocalizedStringToObject(changePassword, StringResolver.GetString(1311415797), StringResolver.GetString(1311470609));
                }

                return changePassword;
            }
        }

        /// <summary>
        /// Gets the RibbonCommand instance for the view SecuritySettings action.
        /// </summary>
        /// <value>The SecuritySettings instance.</value>
        public static RibbonCommand SecuritySettings
        {
            get
            {
                // Built once on first access and cached, like the other commands.
                if (securitySettings == null)
                {
                    // Unlike the other commands, both middle text arguments are empty here, so
                    // this command is created with no resolved texts for those positions and
                    // relies on the bindings below.
                    securitySettings = new RibbonCommand(StringResolver.GetString(1311415303), typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), string.Empty, string.Empty, string.Empty, string.Empty);
                    // The second argument of each of the three bindings is the same resolved key
                    // in every command of this class, so the first argument is what differs from
                    // command to command.
                    LocalizationHelpers.BindLocalizedStringToObject(securitySettings, StringResolver.GetString(1311415356), StringResolver.GetString(1311471063));
                    LocalizationHelpers.BindLocalizedStringToObject(securitySettings, StringResolver.GetString(1311415409), StringResolver.GetString(1311468554));
                    LocalizationHelpers.BindLocalizedStringToObject(securitySettings, StringResolver.GetString(1311415427), StringResolver.GetString(1311470609));
                }

                return securitySettings;
            }
        }

        /// <summary>
        /// Gets the RibbonCommand instance for the view LogOut action.
        /// </summary>
        /// <value>The LogOut instance.</value>
        public static RibbonCommand LogOut
        {
            get
            {
                // Built once on first access and cached, like the other commands.
                if (logOut == null)
                {
                    logOut = new RibbonCommand(StringResolver.GetString(1311415511), typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), string.Empty, StringResolver.GetString(1311415490), StringResolver.GetString(1311415091), string.Empty);
                    // The three bindings follow the same pattern as the other commands, with keys
                    // specific to LogOut.
                    LocalizationHelpers.BindLocalizedStringToObject(logOut, StringResolver.GetString(1311415136), StringResolver.GetString(1311471063));
                    LocalizationHelpers.BindLocalizedStringToObject(logOut, StringResolver.GetString(1311415179), StringResolver.GetString(1311468554));
                    LocalizationHelpers.BindLocalizedStringToObject(logOut, StringResolver.GetString(1311415251), StringResolver.GetString(1311470609));
                }

                return logOut;
            }
        }

        #endregion
    }
}
