using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.EntityClient;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Globalization;
using System.Linq;
using System.Windows;
using Auth;
using MTCommon.Extensions;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Security.Audit;

namespace LORRIRIA.Security
{
    /// <summary>
    /// The program's access control: the users and groups kept in SecureEntities, the logged-in
    /// user and what that user's group may do, password hashing, expiry and lockout, the security
    /// settings, the audit trail kept in AuditTrailEntities, and the licence (trial) state.
    /// Until Enable runs, security is off: every permission is granted and nothing is audited.
    /// </summary>
    public static partial class Secure
    {
        #region Fields

        /// <summary>
        /// The account created on the first run; it is always in the first group.
        /// </summary>
        private const string AdminUsername = "Admin";
        private const string AdminGroupName = "Administrators";

        /// <summary>
        /// Users, groups and settings live in the data database, the audit trail in its own; App
        /// copies both into PrefDir.
        /// </summary>
        private const string SecureDatabaseFile = "HCDB.sqlite";
        private const string AuditDatabaseFile = "HCLDB.sqlite";

        private static readonly object _dbLock = new object();
        private static SecureEntities _secureDb;
        private static AuditTrailEntities _auditDb;
        private static bool? _isTrialExpired;

        #endregion

        #region Events

        /// <summary>
        /// Raised each time the trial state has been read from the licence component.
        /// </summary>
        public static event EventHandler TrialCheckInitialized;

        #endregion

        #region Properties

        public static bool IsEnabled { get; private set; }

        public static bool HasAdmin
        {
            get { return FindUser(AdminUsername) != null; }
        }

        /// <summary>
        /// True while the licence component reports the trial as expired. It is read on first use
        /// and again on each RefreshExpiredStatus.
        /// </summary>
        public static bool IsTrialExpired
        {
            get
            {
                if (!_isTrialExpired.HasValue)
                    RefreshExpiredStatus();
                return _isTrialExpired.Value;
            }
        }

        /// <summary>
        /// A new list of every user on each read, ordered as they were created.
        /// </summary>
        public static List<User> Users
        {
            get
            {
                lock (_dbLock)
                {
                    return _secureDb.Users.Include("Group").OrderBy(u => u.UserID).ToList();
                }
            }
        }

        public static List<Group> Groups
        {
            get
            {
                lock (_dbLock)
                {
                    return _secureDb.Groups.Include("Users").OrderBy(g => g.GroupID).ToList();
                }
            }
        }

        /// <summary>
        /// Every audit-trail entry, oldest first.
        /// </summary>
        public static List<AuditTrailEntry> AuditTrail
        {
            get
            {
                lock (_dbLock)
                {
                    return _auditDb.AuditTrailEntries.ToList().OrderBy(a => a.Timestamp.FromUTCBinary()).ThenBy(a => a.EntryID).ToList();
                }
            }
        }

        /// <summary>
        /// The all-users choice first, then the names that appear in the audit trail, each once.
        /// </summary>
        public static IEnumerable<string> AuditUsers
        {
            get
            {
                lock (_dbLock)
                {
                    var names = _auditDb.AuditTrailEntries.Select(a => a.Username).Distinct().ToList().OrderBy(u => u);
                    return new[] { SecurityRes.AllUsers }.Concat(names).ToList();
                }
            }
        }

        #endregion

        #region Enable / Dispose

        /// <summary>
        /// Opens the security database, loads the stored settings and makes sure the first group
        /// exists; from then on permissions are checked and actions are audited.
        /// </summary>
        public static void Enable()
        {
            _secureDb = new SecureEntities(GetEntityConnectionString("SecureModel", SecureDatabaseFile));
            _auditDb = new AuditTrailEntities(GetEntityConnectionString("AuditTrailModel", AuditDatabaseFile));

            lock (_dbLock)
            {
                LoadSettings();

                if (!_secureDb.Groups.Any())
                {
                    _secureDb.AddToGroups(Group.CreateGroup(0, AdminGroupName, (long)AllPermissions));
                    _secureDb.SaveChanges();
                }
            }

            IsEnabled = true;
        }

        private static string GetEntityConnectionString(string model, string databaseFile)
        {
            var builder = new EntityConnectionStringBuilder();
            builder.Provider = "System.Data.SQLite";
            builder.ProviderConnectionString = "Data Source=" + Preferences.PrefDir + databaseFile;
            builder.Metadata = string.Format(CultureInfo.InvariantCulture, @"res://*/{0}.csdl|res://*/{0}.ssdl|res://*/{0}.msl", model);
            return builder.ToString();
        }

        /// <summary>
        /// Closes the security database. The settings stay readable.
        /// </summary>
        public static void Dispose()
        {
            lock (_dbLock)
            {
                IsEnabled = false;
                if (_secureDb != null)
                    _secureDb.Dispose();
                if (_auditDb != null)
                    _auditDb.Dispose();
                _secureDb = null;
                _auditDb = null;
            }
        }

        #endregion

        #region Settings

        /// <summary>
        /// Each setting is a Property row named after the setting.
        /// </summary>
        private static void LoadSettings()
        {
            var stored = _secureDb.Properties.ToList();
            foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(_settings))
            {
                var row = stored.FirstOrDefault(p => p.PropertyName == descriptor.Name);
                if (row != null && !descriptor.IsReadOnly)
                    descriptor.SetValue(_settings, descriptor.Converter.ConvertFromInvariantString(row.PropertyValue));
            }
        }

        public static void SaveSettings()
        {
            lock (_dbLock)
            {
                var stored = _secureDb.Properties.ToList();
                foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(_settings))
                {
                    if (descriptor.IsReadOnly)
                        continue;

                    string value = descriptor.Converter.ConvertToInvariantString(descriptor.GetValue(_settings));
                    var row = stored.FirstOrDefault(p => p.PropertyName == descriptor.Name);
                    if (row == null)
                        _secureDb.AddToProperties(Property.CreateProperty(0, descriptor.Name, value));
                    else
                        row.PropertyValue = value;
                }
                _secureDb.SaveChanges();
            }
        }

        #endregion

        #region Licence

        /// <summary>
        /// Asks the licence component again whether the trial has expired.
        /// </summary>
        public static void RefreshExpiredStatus()
        {
            var labeling = PrivateLabel.PrivateLabel.LabelingInformation;
            _isTrialExpired = Authorise.TrialExpired(labeling.VID, labeling.PID);

            var handler = TrialCheckInitialized;
            if (handler != null)
                handler(null, EventArgs.Empty);
        }

        #endregion

        #region Log in / out

        /// <summary>
        /// Checks the name and password and, when they are valid and the account is not locked
        /// out, makes that user the current user. The caller tells a locked account why.
        /// </summary>
        public static LoginValidationResult LogInUser(string username, string password)
        {
            return LogInUser(FindUser(username), password, DateTime.UtcNow);
        }

        /// <summary>
        /// Checks the name and password without changing the current user.
        /// </summary>
        public static LoginValidationResult AuthenticateUser(string username, string password)
        {
            return ValidateLogin(FindUser(username), password);
        }

        public static void LogoutCurrentUser()
        {
            WriteToAuditTrail(AuditTrailRes.LoggedOut);
            CurrentUser = null;
        }

        public static bool CurrentUserHasPermission(UserPermissions permission)
        {
            // Without security every action is allowed.
            if (!IsEnabled)
                return true;
            if (CurrentUser == null)
                return false;

            lock (_dbLock)
            {
                if (!CurrentUser.GroupReference.IsLoaded && CurrentUser.Group == null)
                    CurrentUser.GroupReference.Load();
            }
            return GroupHasPermission(CurrentUser.Group, permission);
        }

        #endregion

        #region Lockout

        /// <summary>
        /// Counts one more failed login for the user and returns the count. A lockout that has
        /// run out starts the count again.
        /// </summary>
        public static int IncrementLoginAttempts(string username)
        {
            var user = GetUser(username);
            lock (_dbLock)
            {
                int attempts = CountFailedLogin(user, DateTime.UtcNow);
                _secureDb.SaveChanges();
                return attempts;
            }
        }

        public static void ResetLoginAttempts(string username)
        {
            var user = GetUser(username);
            lock (_dbLock)
            {
                user.LoginAttempts = 0;
                _secureDb.SaveChanges();
            }
        }

        /// <summary>
        /// Starts the user's lockout period now.
        /// </summary>
        public static void LockUser(string username)
        {
            var user = GetUser(username);
            lock (_dbLock)
            {
                user.LastLockoutDate = DateTime.UtcNow.ToUTCBinary();
                _secureDb.SaveChanges();
            }
            WriteToAuditTrail(AuditTrailRes.LockedOut, user.Username);
        }

        /// <summary>
        /// Ends the user's lockout and clears the failed logins.
        /// </summary>
        public static void UnlockUser(string username)
        {
            var user = GetUser(username);
            lock (_dbLock)
            {
                user.LastLockoutDate = 0;
                user.LoginAttempts = 0;
                _secureDb.SaveChanges();
            }
            WriteToAuditTrail(string.Format(AuditTrailRes.ResetLockoutFormat, user.Username));
        }

        /// <summary>
        /// The time left in the user's lockout, zero when the user is not locked out. Throws
        /// ArgumentException for an unknown user.
        /// </summary>
        public static TimeSpan GetLockoutTimeRemainingForUser(string username)
        {
            return GetLockoutTimeRemaining(GetUser(username), DateTime.UtcNow);
        }

        #endregion

        #region Passwords

        /// <summary>
        /// Whole days until the current user's password expires, rounded up; zero or less once it
        /// has expired. Without password expiry it never runs out.
        /// </summary>
        public static int GetPasswordExpirationDaysLeft()
        {
            return GetPasswordExpirationDaysLeft(CurrentUser, DateTime.UtcNow);
        }

        /// <summary>
        /// Changes the current user's password after checking the old one; throws
        /// ArgumentException when the old password is wrong.
        /// </summary>
        public static void ChangePassword(string oldPassword, string newPassword)
        {
            if (!AuthenticateCurrentUser(oldPassword))
                throw new ArgumentException(Resources.IncorrectPassword);

            UpdateCurrentUserPassword(newPassword);
        }

        public static void UpdateCurrentUserPassword(string newPassword)
        {
            var user = CurrentUser;
            StorePassword(user, newPassword, false);
            WriteToAuditTrail(string.Format(AuditTrailRes.ChangedPasswordFormat, user.Username));
        }

        /// <summary>
        /// Gives the user a new random password that has to be changed at the next login, and
        /// mails it to the user's address. Nothing changes when the mail can't be sent: that
        /// throws ArgumentException.
        /// </summary>
        public static void ResetPassword(string username)
        {
            var user = GetUser(username);
            string password = CreateTemporaryPassword();
            SendPassword(user, password);
            StorePassword(user, password, true);
            WriteToAuditTrail(string.Format(AuditTrailRes.ResetPasswordForUserFormat, user.Username));
        }

        /// <summary>
        /// Stores a new password for the user. A temporary one counts as never changed, so it has
        /// expired at the next login, and it also ends any lockout.
        /// </summary>
        private static void StorePassword(User user, string password, bool temporary)
        {
            string oldHash = user.PasswordHash;
            lock (_dbLock)
            {
                SetPassword(user, password, DateTime.UtcNow);
                if (temporary)
                {
                    user.PasswordLastChanged = 0;
                    user.LoginAttempts = 0;
                    user.LastLockoutDate = 0;
                }
                _secureDb.SaveChanges();
            }

            // The data database stays bound to the admin's password.
            if (user.Username.Equals(AdminUsername, StringComparison.InvariantCultureIgnoreCase))
                DatabaseManager.UpdateSecureAdminPass(user.Username, oldHash, user.PasswordHash);
        }

        /// <summary>
        /// A mail that can't be sent throws ArgumentException, as the other refusals do.
        /// </summary>
        private static void SendPassword(User user, string password)
        {
            try
            {
                EmailHelper.Send(user.Email, SecurityRes.TemporaryPasswordEmailSubject,
                    string.Format(SecurityRes.TemporaryPasswordEmailBodyFormat, user.Username, password));
            }
            catch (Exception ex)
            {
                throw new ArgumentException(string.Format(Resources.UnableToSendEmailFormat, user.Email), ex);
            }
        }

        /// <summary>
        /// Checks that the data database belongs to this security database: a database not yet
        /// bound is bound to the admin's password; one bound to another admin password is refused.
        /// </summary>
        public static bool VerifyDBPass(Window owner)
        {
            var admin = FindUser(AdminUsername);
            if (admin == null)
                return false;

            if (!DatabaseManager.CheckIfAdminCredentialsExist())
            {
                DatabaseManager.AddSecureAdminPass(admin.Username, admin.PasswordHash);
                return true;
            }

            if (DatabaseManager.CheckIfSecureCredentialsExist(admin.Username, admin.PasswordHash))
                return true;

            if (owner != null)
                MessageBox.Show(owner, Resources.IncorrectPasswordText, Resources.IncorrectPasswordTitle);
            else
                MessageBox.Show(Resources.IncorrectPasswordText, Resources.IncorrectPasswordTitle);
            return false;
        }

        #endregion

        #region Users

        public static bool UserExists(string username)
        {
            return FindUser(username) != null;
        }

        private static User FindUser(string username)
        {
            if (username == null)
                return null;

            lock (_dbLock)
            {
                return _secureDb.Users.ToList().FirstOrDefault(u => u.Username.Equals(username, StringComparison.InvariantCultureIgnoreCase));
            }
        }

        private static User GetUser(string username)
        {
            var user = FindUser(username);
            if (user == null)
                throw new ArgumentException(SecurityRes.UserDoesNotExist);
            return user;
        }

        /// <summary>
        /// Creates an account with the given password.
        /// </summary>
        public static void CreateUser(string username, string password, long groupID, string firstName, string lastName, string email)
        {
            AddUser(username, password, groupID, firstName, lastName, email);
        }

        /// <summary>
        /// Creates an account with a random password that is mailed to the user and has to be
        /// changed at the first login. No account is stored when the mail can't be sent.
        /// </summary>
        public static void CreateUser(string username, long groupID, string firstName, string lastName, string email)
        {
            AddUser(username, CreateTemporaryPassword(), groupID, firstName, lastName, email, true);
        }

        private static User AddUser(string username, string password, long groupID, string firstName, string lastName, string email, bool temporary = false)
        {
            if (string.IsNullOrWhiteSpace(username))
                throw new ArgumentException(SecurityRes.UsernameCannotBeEmpty);
            if (UserExists(username))
                throw new ArgumentException(SecurityRes.InvalidUsername);

            User user;
            lock (_dbLock)
            {
                if (!_secureDb.Groups.Any(g => g.GroupID == groupID))
                    throw new ArgumentException(SecurityRes.NoGroupSelected);

                user = User.CreateUser(0, groupID, username, string.Empty, string.Empty, firstName ?? string.Empty,
                    lastName ?? string.Empty, email ?? string.Empty, 0, 0, true, 0);
                SetPassword(user, password, DateTime.UtcNow);
                if (temporary)
                {
                    user.PasswordLastChanged = 0;
                    SendPassword(user, password);
                }
                _secureDb.AddToUsers(user);
                _secureDb.SaveChanges();
            }

            WriteToAuditTrail(string.Format(AuditTrailRes.CreatedUserFormat, username));
            return user;
        }

        /// <summary>
        /// Stores the changes made to the user's names, e-mail or group.
        /// </summary>
        public static void UpdateUser(User user)
        {
            lock (_dbLock)
            {
                _secureDb.SaveChanges();
            }
        }

        public static void ActivateUser(User user)
        {
            SetActive(user, true);
            WriteToAuditTrail(string.Format(AuditTrailRes.ActivatedUserFormat, user.Username));
        }

        /// <summary>
        /// Throws ArgumentException for the admin account and for the user who is logged in.
        /// </summary>
        public static void DeactivateUser(User user)
        {
            if (user.Username.Equals(AdminUsername, StringComparison.InvariantCultureIgnoreCase) || user == CurrentUser)
                throw new ArgumentException(SecurityRes.NoPermission);

            SetActive(user, false);
            WriteToAuditTrail(string.Format(AuditTrailRes.DeactivatedUserFormat, user.Username));
        }

        private static void SetActive(User user, bool isActive)
        {
            lock (_dbLock)
            {
                user.IsActive = isActive;
                _secureDb.SaveChanges();
            }
        }

        #endregion

        #region Groups

        public static void CreateGroup(Group group)
        {
            if (string.IsNullOrWhiteSpace(group.Name))
                throw new ArgumentException(SecurityRes.NoGroupSelected);

            lock (_dbLock)
            {
                _secureDb.AddToGroups(group);
                _secureDb.SaveChanges();
            }
            WriteToAuditTrail(string.Format(AuditTrailRes.CreatedGroupFormat, group.Name));
        }

        public static void UpdateGroup(Group group)
        {
            lock (_dbLock)
            {
                _secureDb.SaveChanges();
            }
            WriteToAuditTrail(string.Format(AuditTrailRes.UpdatedGroupFormat, group.Name));
        }

        public static void DeleteGroup(Group group)
        {
            string name = group.Name;
            lock (_dbLock)
            {
                _secureDb.DeleteObject(group);
                _secureDb.SaveChanges();
            }
            WriteToAuditTrail(string.Format(AuditTrailRes.DeletedGroupFormat, name));
        }

        /// <summary>
        /// Puts an edited user or group back to its stored values.
        /// </summary>
        public static void CancelChanges(EntityObject entity)
        {
            if (entity == null)
                return;

            lock (_dbLock)
            {
                _secureDb.Refresh(RefreshMode.StoreWins, entity);
            }
        }

        #endregion

        #region Audit trail

        /// <summary>
        /// Adds an entry, stamped now and with the current user's name, to the audit trail. Does
        /// nothing while security is off.
        /// </summary>
        public static void WriteToAuditTrail(string description)
        {
            WriteToAuditTrail(description, CurrentUserName ?? string.Empty);
        }

        private static void WriteToAuditTrail(string description, string username)
        {
            lock (_dbLock)
            {
                // Checked under the lock, so an entry from another thread can't follow Dispose.
                if (!IsEnabled)
                    return;

                _auditDb.AddToAuditTrailEntries(AuditTrailEntry.CreateAuditTrailEntry(0, DateTime.UtcNow.ToUTCBinary(), description, username));
                _auditDb.SaveChanges();
            }
        }

        #endregion
    }
}
