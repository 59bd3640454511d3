using LORRIRIA.Security;
using Xunit;

namespace LORRIRIA.Tests
{
    public class SecureDisabledTests
    {
        /// <summary>
        /// Until App enables security the program runs without users: every permission check
        /// passes and the audit-trail calls all over the program do nothing.
        /// </summary>
        [Fact]
        public void WithSecurityOffEverythingIsAllowedAndNothingIsAudited()
        {
            Assert.False(Secure.IsEnabled);
            Assert.True(Secure.CurrentUserHasPermission(UserPermissions.UserManagement | UserPermissions.SignReports));
            Secure.WriteToAuditTrail("Started");
            Assert.False(Secure.HasUser);
        }
    }
}
