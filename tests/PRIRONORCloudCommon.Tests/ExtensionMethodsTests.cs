using PRIRONOR.Cloud.Common;
using PRIRONOR.Cloud.Common.DB;
using PRIRONOR.Cloud.Common.DB.ModelDefs;
using Xunit;

namespace PRIRONORCloudCommon.Tests
{
    public class ExtensionMethodsTests
    {
        [Fact]
        public void OnlySuccessIsSuccess()
        {
            Assert.True(CloudResult.Success.IsSuccess());
            Assert.False(default(CloudResult).IsSuccess()); // a result never assigned
            Assert.False(CloudResult.ConnectionError.IsSuccess());
        }

        [Fact]
        public void SetUserFlagsAddsTheImpliedRoles()
        {
            // God implies Production, Admin and LoggerAdmin, and Admin implies LoggerAdmin; the
            // implication runs only downward.
            Assert.Equal(UserFlags.God | UserFlags.Production | UserFlags.Admin | UserFlags.LoggerAdmin, UserFlags.God.SetUserFlags());
            Assert.Equal(UserFlags.Admin | UserFlags.LoggerAdmin, UserFlags.Admin.SetUserFlags());
            // Flags outside the implied roles, such as Active, pass through unchanged.
            Assert.Equal(UserFlags.LoggerAdmin | UserFlags.Active, (UserFlags.LoggerAdmin | UserFlags.Active).SetUserFlags());
        }

        [Fact]
        public void ParsersFallBackToTheDefault()
        {
            Assert.Equal(7, "7".ToInt(3));
            Assert.Equal(3, "seven".ToInt(3));
            Assert.True("nope".ToBool(true));
            Assert.Equal(LoggerStates.Running, "Running".SafeParseEnum<LoggerStates>());
            // An unknown name gives default(T), not an exception.
            Assert.Equal(default(LoggerStates), "Walking".SafeParseEnum<LoggerStates>());
        }

        [Fact]
        public void TextHelpers()
        {
            // 5000 repeated characters make the compressed form much shorter; the round trip must
            // give the text back exactly.
            string xml = "<Rows>" + new string('x', 5000) + "</Rows>";
            Assert.Equal(xml, xml.ToBase64CompressedString().FromBase64CompressedString());
            // Upper-case hex with no separators, the same form ToByteArray reads.
            Assert.Equal("0A1BFF", new byte[] { 0x0a, 0x1b, 0xff }.ToHexString());
            Assert.Equal(new byte[] { 0x0a, 0x1b, 0xff }, "0A1BFF".ToByteArray());
            // Each piece is trimmed and blank lines are dropped before joining.
            Assert.Equal("a | b", " a \r\n\r\n b ".ToSingleLineString(" | "));
            // Shorter input is padded with leading zeros to four digits.
            Assert.Equal("0042", "42".Last4Digits());
            Assert.Equal("y", true.YN());
        }

        [Fact]
        public void ClientsMapToAuditSources()
        {
            Assert.Equal(Audit.Sources.MT4, DbAuth.Clients.MT4.ToAuditSource());
            Assert.Equal(Audit.Sources.PiRelay, DbAuth.Clients.PiRelay.ToAuditSource());
        }

        [Fact]
        public void RequiredKeysMustBePresentAndNotEmpty()
        {
            var fcn = default(ApiDefs.Fcns);
            var args = new HttpRequestArgs();
            ApiDefs.Keys missing;
            // With no keys added, fcn is reported as the missing one.
            Assert.False(args.HasAllRequiredKeys(fcn, DbAuth.Clients.MT4, out missing));
            Assert.Equal(ApiDefs.Keys.fcn, missing);
            args.Add(ApiDefs.Keys.fcn, "");
            // An empty value counts as missing.
            Assert.False(args.HasAllRequiredKeys(fcn, DbAuth.Clients.MT4, out missing));
            // Adding an existing key replaces its value, so the query string below has fcn once.
            args.Add(ApiDefs.Keys.fcn, "Login");
            Assert.True(args.HasAllRequiredKeys(fcn, DbAuth.Clients.MT4, out missing));
            args.Add(ApiDefs.Keys.userauth, "a b");
            // Keys come out in the order added, and a space is escaped as %20.
            Assert.Equal("fcn=Login&userauth=a%20b", args.ToQueryString());
        }
    }
}
