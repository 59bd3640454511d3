using System;
using LORRIRIA.Security;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// Code checked against what its callers expect.
    /// </summary>
    public class LoginValidationTests
    {
        [Fact]
        public void ADeactivatedAccountWithAWrongPasswordIsRefusedAsAWrongPassword()
        {
            // The e-signature dialog signs on any result but InvalidUsername and InvalidPassword.
            var user = User.CreateUser(0, 1, "jane", string.Empty, string.Empty, "Jane", "Doe", "jane@example.com", 0, 0, false, 0);
            Secure.SetPassword(user, "Secret#1", new DateTime(2026, 3, 1, 12, 0, 0, DateTimeKind.Utc));

            Assert.Equal(LoginValidationResult.InvalidPassword, Secure.ValidateLogin(user, "Wrong#1"));
        }
    }
}
