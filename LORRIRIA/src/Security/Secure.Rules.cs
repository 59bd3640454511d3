using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using MTCommon.Extensions;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("LORRIRIA.Tests")]

namespace LORRIRIA.Security
{
    /// <summary>
    /// The rules of Secure that need no database: the settings, the logged-in user, password
    /// hashing, login validation, permissions, lockout and expiry.
    /// </summary>
    public static partial class Secure
    {
        #region Fields

        private const int SaltLength = 16;
        private const int TemporaryPasswordLength = 12;

        private static readonly SecuritySettings _settings = new SecuritySettings();

        #endregion

        #region Properties

        public static SecuritySettings Settings
        {
            get { return _settings; }
        }

        public static User CurrentUser { get; private set; }

        public static string CurrentUserName
        {
            get { return CurrentUser != null ? CurrentUser.Username : null; }
        }

        public static bool HasUser
        {
            get { return CurrentUser != null; }
        }

        #endregion

        #region Hashing

        /// <summary>
        /// Unsalted SHA-256 of the UTF-8 text; used where a hash must match on any installation
        /// (report passwords).
        /// </summary>
        public static byte[] GetBasicHash(string text)
        {
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(text));
            }
        }

        public static string GetBasicHashAsString(string text)
        {
            return Convert.ToBase64String(GetBasicHash(text));
        }

        /// <summary>
        /// The stored form of an account password: SHA-256 of the salt followed by the password.
        /// </summary>
        internal static string HashPassword(string password, string salt)
        {
            return GetBasicHashAsString(salt + password);
        }

        /// <summary>
        /// Gives the user a new salt and the hash of the password under it, and restarts its
        /// expiry period.
        /// </summary>
        internal static void SetPassword(User user, string password, DateTime utcNow)
        {
            byte[] salt = new byte[SaltLength];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }
            user.PasswordSalt = Convert.ToBase64String(salt);
            user.PasswordHash = HashPassword(password, user.PasswordSalt);
            user.PasswordLastChanged = utcNow.ToUTCBinary();
        }

        internal static bool VerifyPassword(User user, string password)
        {
            return password != null && user.PasswordHash == HashPassword(password, user.PasswordSalt);
        }

        /// <summary>
        /// A random password of letters, digits and symbols, so it meets every password rule.
        /// </summary>
        private static string CreateTemporaryPassword()
        {
            const string upper = "ABCDEFGHJKLMNPQRSTUVWXYZ";
            const string lower = "abcdefghijkmnopqrstuvwxyz";
            const string digits = "23456789";
            const string symbols = "!#$%&*+-=?@";
            string[] sets = { upper, lower, digits, symbols };
            string all = upper + lower + digits + symbols;

            byte[] random = new byte[Math.Max(TemporaryPasswordLength, Settings.MinimumPasswordLength)];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(random);
            }

            var password = new StringBuilder();
            for (int i = 0; i < random.Length; i++)
            {
                // The first characters take one from each set in turn, the rest from all.
                string set = i < sets.Length ? sets[i] : all;
                password.Append(set[random[i] % set.Length]);
            }
            return password.ToString();
        }

        #endregion

        #region Login rules

        internal static LoginValidationResult ValidateLogin(User user, string password)
        {
            if (user == null)
                return LoginValidationResult.InvalidUsername;
            // The password is checked first: the e-signature dialog takes every result but an
            // invalid name or password as a signature.
            if (!VerifyPassword(user, password))
                return LoginValidationResult.InvalidPassword;
            if (!user.IsActive)
                return LoginValidationResult.Deactivated;
            return LoginValidationResult.Valid;
        }

        internal static LoginValidationResult LogInUser(User user, string password, DateTime utcNow)
        {
            var result = ValidateLogin(user, password);
            if (result == LoginValidationResult.Valid && GetLockoutTimeRemaining(user, utcNow) <= TimeSpan.Zero)
                CurrentUser = user;
            return result;
        }

        public static bool AuthenticateCurrentUser(string password)
        {
            return CurrentUser != null && VerifyPassword(CurrentUser, password);
        }

        internal static bool GroupHasPermission(Group group, UserPermissions permission)
        {
            return group != null && ((UserPermissions)group.PermissionFlags & permission) == permission;
        }

        private static UserPermissions AllPermissions
        {
            get { return Enum.GetValues(typeof(UserPermissions)).Cast<UserPermissions>().Aggregate((UserPermissions)0, (a, b) => a | b); }
        }

        #endregion

        #region Lockout and expiry rules

        internal static int CountFailedLogin(User user, DateTime utcNow)
        {
            if (user.LastLockoutDate != 0 && GetLockoutTimeRemaining(user, utcNow) <= TimeSpan.Zero)
            {
                user.LastLockoutDate = 0;
                user.LoginAttempts = 0;
            }
            user.LoginAttempts++;
            return (int)user.LoginAttempts;
        }

        internal static TimeSpan GetLockoutTimeRemaining(User user, DateTime utcNow)
        {
            if (user.LastLockoutDate == 0)
                return TimeSpan.Zero;

            TimeSpan remaining = user.LastLockoutDate.FromUTCBinary() + Settings.LockoutTime - utcNow;
            return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
        }

        internal static int GetPasswordExpirationDaysLeft(User user, DateTime utcNow)
        {
            // A temporary password is stored as never changed, so it has to be changed at once,
            // with or without password expiry.
            if (user.PasswordLastChanged == 0)
                return 0;

            if (!Settings.IsPasswordExpirationEnabled)
                return int.MaxValue;

            TimeSpan left = user.PasswordLastChanged.FromUTCBinary() + Settings.PasswordExpiration - utcNow;
            return (int)Math.Ceiling(left.TotalDays);
        }

        #endregion
    }
}
