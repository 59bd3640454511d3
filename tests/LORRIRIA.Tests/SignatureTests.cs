using System;
using LORRIRIA.Security;
using Xunit;

namespace LORRIRIA.Tests
{
    public class SignatureTests
    {
        [Fact]
        public void ASignatureIsStoredWithWhoSignedWhenAndWhatItMeant()
        {
            var user = User.CreateUser(7, 1, "jane", "h", "s", "Jane", "Doe", "jane@example.com", 0, 0, true, 0);
            var signTime = new DateTime(2026, 3, 1, 12, 0, 0, DateTimeKind.Local);
            // false is read back as ChangesAccepted.
            var signature = new Signature(user, false, "Values out of range", signTime);
            // Locked before serializing, so the locked state is part of what round-trips.
            signature.Lock();

            var stored = Signature.Deserialize(Signature.Serialize(signature));

            // FullName joins first and last name with a space.
            Assert.Equal(("jane", "Jane Doe", "Values out of range", signTime), (stored.UserName, stored.FullName, stored.Comment, stored.SignTime));
            Assert.False(stored.ChangesAccepted);
            Assert.True(stored.IsLocked);
            // A null input yields null, not an exception.
            Assert.Null(Signature.Deserialize(null));
        }
    }
}
