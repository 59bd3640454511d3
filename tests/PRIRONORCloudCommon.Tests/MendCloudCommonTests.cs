using System;
using PRIRONOR.Cloud.Common;
using PRIRONOR.Cloud.Common.DB;
using PRIRONOR.Cloud.Common.DB.ModelDefs;
using Xunit;

namespace PRIRONORCloudCommon.Tests
{
    public class MendCloudCommonTests
    {
        // A user whose e-mail address has an accented letter gets it back from their token.
        [Fact]
        public void AnAuthTokenKeepsAnAccentedEmail()
        {
            string token = UserAuth.Create("rené@b.example", "hash", 7, 9, UserFlags.Active);

            Assert.True(UserAuth.Parse(token, out UserAuth.Fields fields));
            Assert.Equal("rené@b.example", fields.Email);
        }

        // A time from the database (kind unspecified, meaning UTC) with a fraction of a second
        // reads back as UTC, as one without a fraction does.
        [Fact]
        public void AProcessedTimeWithMillisecondsStaysUtc()
        {
            var result = new ServerResultData.RelayTestActionResultInfo { Processed = new DateTime(2024, 1, 5, 9, 30, 0, 250) };

            Assert.Equal(DateTimeKind.Utc, result.Processed.Value.Kind);
            Assert.Equal(new DateTime(2024, 1, 5, 9, 30, 0, 250, DateTimeKind.Utc), result.Processed.Value);
        }
    }
}
