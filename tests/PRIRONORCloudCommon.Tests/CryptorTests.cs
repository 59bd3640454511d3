using System.Text;
using PRIRONOR.Cloud.Common;
using Xunit;

namespace PRIRONORCloudCommon.Tests
{
    public class CryptorTests
    {
        [Fact]
        public void EncryptMultiThenDecryptMultiGivesTheParts()
        {
            string enc = Cryptor.EncryptMulti("a@b.example", "hash", "42");
            Assert.EndsWith("+", enc); // Base64.Encode marks the text as URI-escaped
            Assert.DoesNotContain("a@b.example", enc);
            Assert.Equal(new[] { "a@b.example", "hash", "42" }, Cryptor.DecryptMulti(enc));
        }

        [Fact]
        public void DecryptOfTextNotMadeByEncryptGivesEmpty()
        {
            Assert.Equal("", Cryptor.Decrypt("bm90IGVuY3J5cHRlZA=="));
            Assert.Equal("", Cryptor.Decrypt("%%%"));
            Assert.Empty(Cryptor.DecryptMulti(""));
        }

        [Fact]
        public void SessionIdsDifferButCarryTheSameAppkey()
        {
            string s1 = SessionId.Create("app-1"), s2 = SessionId.Create("app-1");
            Assert.NotEqual(s1, s2);
            Assert.Equal("app-1", SessionId.GetAppkey(s1));
            Assert.Equal("app-1", SessionId.GetAppkey(s2));
            Assert.Equal("", SessionId.GetAppkey(Cryptor.EncryptMulti("only-one-part")));
        }

        [Fact]
        public void Base64DecodeTakesEscapedAndFormDecodedText()
        {
            byte[] data = { 0xfb, 0xff, 0xbf, 0x00 }; // base64 "+/+/AA==" needs escaping
            string escaped = HttpRequestArgs.Base64.Encode(data);
            Assert.Equal(data, HttpRequestArgs.Base64.Decode(escaped));
            // a form decoder unescapes the text and turns the unescaped '+' markers into spaces
            Assert.Equal(data, HttpRequestArgs.Base64.Decode(System.Net.WebUtility.UrlDecode(escaped)));
            Assert.Equal(Encoding.ASCII.GetBytes("xy"), HttpRequestArgs.Base64.Decode("eHk="));
        }

        [Fact]
        public void RequestSafeValueOfAbsentKeyGivesEmpty()
        {
            // built by reflection, as this test project has no System.Web reference
            var request = System.Activator.CreateInstance(System.Type.GetType("System.Web.HttpRequest, System.Web, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"), "", "http://host/api", "a=1");
            var ps = (IParamSource)System.Activator.CreateInstance(typeof(HttpGetParamSource), request);
            Assert.Equal("1", ps.SafeValue("a"));
            Assert.Equal("", ps.SafeValue("fcn"));
        }
    }
}
