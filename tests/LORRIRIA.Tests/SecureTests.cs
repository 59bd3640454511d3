using System;
using LORRIRIA.Security;
using MTCommon.Extensions;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// The rules Secure's logins rest on, on the program's own User and Group entities and its
    /// SecuritySettings. Secure keeps users and the audit trail through EF4 contexts, which can't
    /// run under Mono (see DatabaseModelTests), so the stored side is not exercised here.
    /// </summary>
    public class SecureTests
    {
        static readonly DateTime Now = new DateTime(2026, 3, 1, 12, 0, 0, DateTimeKind.Utc);

        static User NewUser(string password)
        {
            var user = User.CreateUser(0, 1, "jane", string.Empty, string.Empty, "Jane", "Doe", "jane@example.com", 0, 0, true, 0);
            Secure.SetPassword(user, password, Now);
            return user;
        }

        [Fact]
        public void AnAccountLogsInWithItsPasswordOnly()
        {
            var user = NewUser("Secret#1");

            Assert.Equal(LoginValidationResult.Valid, Secure.ValidateLogin(user, "Secret#1"));
            Assert.Equal(LoginValidationResult.InvalidPassword, Secure.ValidateLogin(user, "secret#1"));
            Assert.Equal(LoginValidationResult.InvalidUsername, Secure.ValidateLogin(null, "Secret#1"));
            // The password is stored salted: the same password never gives the same stored hash.
            Assert.NotEqual("Secret#1", user.PasswordHash);
            Assert.NotEqual(user.PasswordHash, NewUser("Secret#1").PasswordHash);

            user.IsActive = false;
            Assert.Equal(LoginValidationResult.Deactivated, Secure.ValidateLogin(user, "Secret#1"));
        }

        [Fact]
        public void TheAllowedFailuresLockTheAccountUntilTheLockoutTimeHasPassed()
        {
            Secure.Settings.LoginAttempts = 3;
            Secure.Settings.LockoutTime = TimeSpan.FromMinutes(30);
            var user = NewUser("Secret#1");

            Secure.CountFailedLogin(user, Now);
            Secure.CountFailedLogin(user, Now);
            Assert.Equal(Secure.Settings.LoginAttempts, Secure.CountFailedLogin(user, Now));
            Assert.Equal(TimeSpan.Zero, Secure.GetLockoutTimeRemaining(user, Now));

            // LockUser stamps the lockout start; the account stays locked for LockoutTime.
            user.LastLockoutDate = Now.ToUTCBinary();
            Assert.Equal(TimeSpan.FromMinutes(20), Secure.GetLockoutTimeRemaining(user, Now.AddMinutes(10)));
            Assert.Equal(TimeSpan.Zero, Secure.GetLockoutTimeRemaining(user, Now.AddMinutes(30)));

            // Once the lockout has run out, a wrong password starts a new count.
            Assert.Equal(1, Secure.CountFailedLogin(user, Now.AddMinutes(31)));
            Assert.Equal(0, user.LastLockoutDate);
        }

        [Fact]
        public void APasswordExpiresAfterThePasswordExpirationPeriod()
        {
            Secure.Settings.IsPasswordExpirationEnabled = true;
            Secure.Settings.PasswordExpiration = TimeSpan.FromDays(30);
            var user = NewUser("Secret#1");

            Assert.Equal(20, Secure.GetPasswordExpirationDaysLeft(user, Now.AddDays(10)));
            Assert.Equal(1, Secure.GetPasswordExpirationDaysLeft(user, Now.AddDays(29.5)));
            Assert.True(Secure.GetPasswordExpirationDaysLeft(user, Now.AddDays(30)) <= 0);

            Secure.Settings.IsPasswordExpirationEnabled = false;
            Assert.True(Secure.GetPasswordExpirationDaysLeft(user, Now.AddYears(5)) > 0);

            // A reset password is stored as never changed and must be changed at the next login,
            // whether or not passwords expire.
            user.PasswordLastChanged = 0;
            Assert.True(Secure.GetPasswordExpirationDaysLeft(user, Now) <= 0);
            Secure.Settings.IsPasswordExpirationEnabled = true;
        }

        [Fact]
        public void AGroupMayDoOnlyWhatItsPermissionFlagsHold()
        {
            var group = Group.CreateGroup(2, "Reviewers", (long)(UserPermissions.SignReports | UserPermissions.LockUnlockReports));

            Assert.True(Secure.GroupHasPermission(group, UserPermissions.SignReports));
            Assert.False(Secure.GroupHasPermission(group, UserPermissions.UserManagement));
            Assert.False(Secure.GroupHasPermission(group, UserPermissions.SignReports | UserPermissions.MoveDeleteReports));
            Assert.False(Secure.GroupHasPermission(null, UserPermissions.SignReports));
        }
    }
}
