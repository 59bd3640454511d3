/*
 * General extension methods used across the cloud code: lenient string parsing that falls back to
 * a caller-supplied default, gzip-plus-base64 packing, date and duration formatting, camel-case
 * splitting, XML and dictionary accessors that return empty values instead of throwing, and thin
 * forwarders onto ApiDefs and the audit enums. Most "Safe" members swallow exceptions and return
 * "" or a default, so a missing value and an empty one look alike to callers. Several call
 * MTCSDebug.Break, which stops in the debugger only in DEBUG builds after EnableBreak(true).
 */
using PRIRONOR.Cloud.Common.DB;
using PRIRONOR.Cloud.Common.DB.ModelDefs;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;


namespace PRIRONOR.Cloud.Common
{
    // https://stackoverflow.com/questions/1660234/c-sharp-how-do-you-extend-string-without-extension-keyword
    // to use these stored in a .NET assembly use 'using PRIRONOR.Cloud.Common;'
    public static class ExtensionMethods
    {
        /// <summary>
        /// Extension methods compile to static calls, so this and the others here can be invoked on
        /// a null reference without a NullReferenceException.
        /// </summary>
        public static bool IsNullOrEmpty(this string str) { return string.IsNullOrEmpty(str); }
        public static string EmptyIfNull(this string str) { if (str != null) { return str; } return ""; }
        /// <summary>
        /// A null str is concatenated as empty, so a null string surrounded with "'" gives "''".
        /// </summary>
        public static string Surround(this string str, string bookend) { return bookend + str + bookend; }

        public static string YN(this bool b)
        {
            if (!b) { return Constants.ShortBool.No; } else { return Constants.ShortBool.Yes; }
        }

        /// <summary>
        /// Keeps only characters XmlConvert.IsXmlChar accepts; it rejects lone surrogate halves, so
        /// characters outside the Basic Multilingual Plane, such as emoji, are dropped too. Null or
        /// empty gives "".
        /// </summary>
        public static string RemoveInvalidXMLChars(this string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                return new string(str.Where(ch => XmlConvert.IsXmlChar(ch)).ToArray());
            }
            return "";
        }

        /// <summary>
        /// Throws NullReferenceException if either string is null; case is folded with invariant
        /// rules.
        /// </summary>
        public static bool EqualsCaseInsensitive(this string str, string that)
        {
            return str.ToLowerInvariant() == that.ToLowerInvariant();
        }

        public static char FirstChar(this string str, char dflt)
        {
            char retval = dflt;
            if (!IsNullOrEmpty(str))
            {
                retval = str[0];
            }
            return retval;
        }

        /// <summary>
        /// TryParse writes the type's default to the out value on failure, which is why dflt is
        /// assigned again. bool.TryParse accepts only "true" or "false" in any case with
        /// surrounding whitespace, so "y", "1" or null give dflt.
        /// </summary>
        public static bool ToBool(this string str, bool dflt)
        {
            bool retval = dflt;
            if (!bool.TryParse(str, out retval))
            {
                retval = dflt;
            }
            return retval;
        }

        /// <summary>
        /// "12.5" or a value beyond Int32 range such as "3000000000" fails to parse and returns
        /// dflt.
        /// </summary>
        public static int ToInt(this string str, int dflt)
        {
            int retval = dflt;
            if (!int.TryParse(str, out retval))
            {
                retval = dflt;
            }
            return retval;
        }

        public static long ToLong(this string str, long dflt)
        {
            long retval = dflt;
            if (!long.TryParse(str, out retval))
            {
                retval = dflt;
            }
            return retval;
        }

        /// <summary>
        /// Parses with the current culture, so whether "1,5" or "1.5" is read as one and a half
        /// depends on the thread's culture.
        /// </summary>
        public static double ToDouble(this string str, double dflt)
        {
            double retval = dflt;
            if (!double.TryParse(str, out retval))
            {
                retval = dflt;
            }
            return retval;
        }

        public static DateTime ToDateTime(this string str, DateTime dflt)
        {
            DateTime retval = dflt;
            if (!DateTime.TryParse(str, out retval))
            {
                retval = dflt;
            }
            return retval;
        }

        /// <summary>
        /// Parses str as a date and converts it through Time_t; on a parse failure the result is
        /// dflt after a round trip through Time_t.ToDateTime and Time_t.FromDateTime.
        /// </summary>
        public static int ToTimeT(this string str, int dflt)
        {
            return Time_t.FromDateTime(str.ToDateTime(Time_t.ToDateTime(dflt)));
        }

        /// <summary>
        /// Output is a 4-byte uncompressed length in BitConverter byte order, then the gzip stream,
        /// all base64-encoded; e.g. "abc" is 3 bytes, giving the prefix 03 00 00 00 on a
        /// little-endian machine. FromBase64CompressedString reads this layout back.
        /// </summary>
        public static string ToBase64CompressedString(this string plaintext)
        {
            byte[] bytNoZip = Encoding.UTF8.GetBytes(plaintext);
            MemoryStream msZip = new MemoryStream();
            // leaveOpen is true so msZip survives the using block; the gzip footer is written only
            // when the GZipStream is disposed, so the buffer must be read after the block ends.
            using (GZipStream gzip = new GZipStream(msZip, CompressionMode.Compress, true))
            {
                gzip.Write(bytNoZip, 0, bytNoZip.Length);
            }
            // Rewind before copying the compressed bytes out.
            msZip.Position = 0;
            Byte[] bytZipped = new byte[msZip.Length];
            msZip.Read(bytZipped, 0, bytZipped.Length);
            Byte[] bytWithPostfix = new Byte[bytZipped.Length + 4];
            Buffer.BlockCopy(bytZipped, 0, bytWithPostfix, 4, bytZipped.Length);
            Buffer.BlockCopy(BitConverter.GetBytes(bytNoZip.Length), 0, bytWithPostfix, 0, 4);
            return Convert.ToBase64String(bytWithPostfix);
        }

        /// <summary>
        /// Input must come from ToBase64CompressedString: fewer than four decoded bytes makes
        /// ToInt32 throw, and text that is not base64 throws FormatException.
        /// </summary>
        public static string FromBase64CompressedString(this string b64cmptext)
        {
            byte[] bytZipped = Convert.FromBase64String(b64cmptext);
            using (MemoryStream msZip = new MemoryStream())
            {
                int bytLengthNonZippedOrg = BitConverter.ToInt32(bytZipped, 0);
                msZip.Write(bytZipped, 4, bytZipped.Length - 4);
                // Sized from the stored length prefix; if the gzip data ends early, the unfilled
                // tail stays zero and decodes as NUL characters.
                Byte[] bytNotZipped = new byte[bytLengthNonZippedOrg];
                msZip.Position = 0;
                using (GZipStream gzip = new GZipStream(msZip, CompressionMode.Decompress))
                {
                    int total = 0, n;
                    // Read may return fewer bytes than asked, so loop until the buffer is full or
                    // the stream reports its end with 0.
                    while (total < bytNotZipped.Length && (n = gzip.Read(bytNotZipped, total, bytNotZipped.Length - total)) > 0)
                    {
                        total += n;
                    }
                }
                return Encoding.UTF8.GetString(bytNotZipped);
            }
        }

        /// <summary>
        /// Ticks at the Unix epoch, used as the zero point for JavaScript millisecond timestamps.
        /// </summary>
        public static readonly long EpochTicks = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;

        /// <summary>
        /// ToUniversalTime treats an Unspecified Kind as local time before converting.
        /// </summary>
        public static long ToJSUtcMilliseconds(this DateTime dt)
        {
            return ToJSMilliseconds(dt.ToUniversalTime());
        }

        /// <summary>
        /// Uses the raw ticks whatever the Kind, so a local time gives a count on the local clock;
        /// integer division truncates toward zero, so times before the epoch round toward it.
        /// </summary>
        public static long ToJSMilliseconds(this DateTime dt)
        {
            return ((dt.Ticks - EpochTicks) / ApiDefs.DATETIME_TICKS_PER_MS);
        }

        /// <summary>
        /// Colons are escaped so they stay literal instead of becoming the culture's time
        /// separator; HH gives a 24-hour clock.
        /// </summary>
        public static string ToCsvFormatString(this DateTime dt)
        {
            return dt.ToString(@"yyyy-MM-dd HH\:mm\:ss");
        }

        /// <summary>
        /// No escaping is done, so str must not contain "]]&gt;", which would end the section
        /// early.
        /// </summary>
        public static string WrapInCData(this string str)
        {
            return "<![CDATA[" + str + "]]>";
        }

        public static string ToSingleLineString(this string str)
        {
            return ToSingleLineString(str, " ");
        }

        /// <summary>
        /// Splits on each \r and \n separately, trims each piece and drops empty ones, so "
        /// a\r\n\r\n b " becomes "a b" with the default delimiter. Null or empty gives "".
        /// </summary>
        public static string ToSingleLineString(this string str, string delim)
        {
            string retval = "";
            if (!string.IsNullOrEmpty(str))
            {
                string[] lines = str.Split(new char[] { '\r', '\n' });
                foreach (string aline in lines)
                {
                    string line = aline.Trim();
                    if (line.Length > 0)
                    {
                        if (retval.Length > 0)
                        {
                            retval += delim;
                        }
                        retval += line;
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Words SplitCamelCase writes in lowercase, even when one is the first word.
        /// </summary>
        private static string[] _doNotCapitalize = new string[]{ "a", "an", "and", "as", "at", "but", "by", "for", "in", "nor", "of", "on", "or", "the", "to", "up" };
        /// <summary>
        /// Each word's index equals its number, so IndexOf doubles as the conversion.
        /// </summary>
        private static string[] _numbersAsWords = new string[] { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten" };
        /// <summary>
        /// Prefixes SplitCamelCase hyphenates onto the word that follows.
        /// </summary>
        private static string[] _numbersPrefixes = new string[] { "uni", "bi", "tri", "quad", "quin", "sext", "sept", "octo", "noven", "deca" };

        // from https://stackoverflow.com/questions/272633/add-spaces-before-capital-letters
        //ex: MyUserAccount=MyUserAccount → My User Account
        // also converts some words to lowercase
        // also converts to numberic format 2 instead of Two
        public static string SplitCamelCase(this string source, bool convertWordsToNumbers)
        {
            // Splits before every capital except at position 0: "ThreeForTheMoney" gives Three,
            // For, The, Money, which the loop turns into "3 for the Money". Runs of capitals split
            // per letter, so "ABC" ends as "a B C". A null source throws ArgumentNullException.
            string[] words = System.Text.RegularExpressions.Regex.Split(source, "(?<!^)(?=[A-Z])");
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < words.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append(" ");
                }
                string thisword = words[i];
                int wordnumber = System.Array.IndexOf(_numbersAsWords, thisword.ToLower());
                if (wordnumber > -1)
                {
                    sb.Append(wordnumber.ToString());
                }
                else if (i + 1 < words.Length && System.Array.IndexOf(_numbersPrefixes, thisword.ToLower()) > -1)
                {
                    // Joins the prefix to the next word and skips that word: "TriCycle" becomes
                    // "Tri-cycle". A prefix that is the last word falls through to the lowercase
                    // check instead.
                    sb.Append(thisword + "-" + words[i + 1].ToLower());
                    i++;
                }
                else
                {
                    int doNotIndex = System.Array.IndexOf(_doNotCapitalize, thisword.ToLower());
                    if (doNotIndex > -1)
                    {
                        sb.Append(_doNotCapitalize[doNotIndex]);
                    }
                    else
                    {
                        sb.Append(thisword);
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Takes the last four characters and left-pads with '0': "12" gives "0012" and "123456"
        /// gives "3456". Characters are not checked to be digits; null or empty gives "".
        /// </summary>
        public static string Last4Digits(this string str)
        {
            string retval = "";
            if ((str != null) && (str.Length > 0))
            {
                int from = Math.Max(0, str.Length - 4);
                retval = str.Substring(from);
                retval = retval.PadLeft(4, '0');
            }
            return retval;
        }

        /// <summary>
        /// A missing key makes QueryString return null, mapped to ""; any exception is swallowed as
        /// well.
        /// </summary>
        public static string SafeQueryVal(this HttpRequest rq, string key)
        {
            string retval = "";
            try
            {
                retval = rq.QueryString[key];
                if (retval == null)
                {
                    retval = "";
                }
            }
            catch { }
            return retval;
        }


        // XPath wrappers because (a) no enumeration solution works well so far and (b) keep chasing NPE's in .InnerText's
        // returns empty string if xpath is invalid
        public static string SafeInnerText(this XmlNode node, string xpath)
        {
            // No match makes SelectSingleNode return null and .InnerText throw, which the catch
            // turns into ""; a null node or malformed XPath also gives "".
            string retval = "";
            try
            {
                retval = node.SelectSingleNode(xpath).InnerText;
            }
            catch { }
            return retval;
        }

        /// <summary>
        /// Returns null, not "", when node is null or InnerText throws, so callers can tell absence
        /// from empty text.
        /// </summary>
        public static string InnerTextOrNull(this XmlNode node)
        {
            string retval = null;
            try
            {
                retval = node.InnerText;
            }
            catch
            {
                retval = null;
            }
            return retval;
        }

        /// <summary>
        /// These typed wrappers cannot tell a missing node from one holding the default: absence
        /// gives false, 0, 0.0 or DateTime.MinValue.
        /// </summary>
        public static bool SafeInnerTextAsBool(this XmlNode node, string xpath)
        {
            return (node.SafeInnerText(xpath).ToBool(false));
        }

        public static int SafeInnerTextAsInt(this XmlNode node, string xpath)
        {
            return (node.SafeInnerText(xpath).ToInt(0));
        }

        public static double SafeInnerTextAsDouble(this XmlNode node, string xpath)
        {
            return (node.SafeInnerText(xpath).ToDouble(0));
        }

        public static DateTime SafeInnerTextAsDateTime(this XmlNode node, string xpath)
        {
            return (node.SafeInnerText(xpath).ToDateTime(DateTime.MinValue));
        }

        /// <summary>
        /// childname serves both as an XPath and as an element name, so it must be a plain local
        /// name. node must belong to a document: an XmlDocument passed directly has a null
        /// OwnerDocument and throws.
        /// </summary>
        public static XmlNode GetOrAddChild(this XmlNode node, string childname)
        {
            XmlNode retval = node.SelectSingleNode(childname);
            if (retval == null)
            {
                retval = node.OwnerDocument.CreateNode(XmlNodeType.Element, childname, null);
                node.AppendChild(retval);
            }
            return retval;
        }

        /// <summary>
        /// Returns the root element; its XmlDocument stays reachable through OwnerDocument, which
        /// GetOrAddChild relies on. Malformed XML throws XmlException.
        /// </summary>
        public static XmlNode ToXmlNode(this string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

        public static bool HasAttr(this XElement e, string attr)
        {
            return (e.Attribute(attr) != null);
        }

        public static string SafeAttrValue(this XElement e, string attr)
        {
            string retval = "";
            XAttribute xattr = e.Attribute(attr);
            if (xattr != null)
            {
                retval = xattr.Value;
            }
            return retval;
        }

        /// <summary>
        /// Stores null as "" and overwrites an existing key, so values added this way never read
        /// back as null.
        /// </summary>
        public static void SafeSet(this Dictionary<string, string> dic, string key, string val)
        {
            if (val == null) { val = ""; }
            dic[key] = val;
        }

        /// <summary>
        /// A missing key throws KeyNotFoundException, swallowed here to give ""; a null key or
        /// dictionary is swallowed the same way.
        /// </summary>
        public static string SafeVal(this Dictionary<string, string> dic, string key)
        {
            string retval = "";
            try
            {
                retval = dic[key];
            }
            catch { }
            return retval;
        }

        /// <summary>
        /// On a duplicate key the value from that wins.
        /// </summary>
        public static void Append(this Dictionary<string, string> me, Dictionary<string, string> that)
        {
            foreach (KeyValuePair<string, string> pair in that)
            {
                me.SafeSet(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Starts from default(T), the enum's zero value, and Enum.TryParse also resets to zero on
        /// failure, so a bad string yields 0. TryParse is case-sensitive and accepts numeric
        /// strings, so "7" parses even when no member has that value. A non-enum T breaks into the
        /// debugger and returns default(T).
        /// </summary>
        public static T SafeParseEnum<T>(this string val) where T : struct, IConvertible // because enums aren't typed, you don't get a try parse b/4 .net4.0
        {
            T retval = (T)(Activator.CreateInstance(typeof(T)));
            if (typeof(T).IsEnum)
            {
                Enum.TryParse(val, out retval);
            }
            else
            {
                MTCSDebug.Break();
            }
            return retval;
        }

        public static bool IsSuccess(this CloudResult cr) { return cr == CloudResult.Success; }

        /// <summary>
        /// Uppercase hex with the dashes removed: bytes 0x0A, 0xFF give "0AFF".
        /// </summary>
        public static string ToHexString(this byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", "");
        }

        /// <summary>
        /// Inverse of ToHexString: every even index starts a two-character base-16 pair, so "0aff"
        /// or "0AFF" give 0x0A, 0xFF. An odd-length string throws ArgumentOutOfRangeException on
        /// its last pair.
        /// </summary>
        public static byte[] ToByteArray(this string str)
        {
            return Enumerable.Range(0, str.Length)
                .Where(x => x % 2 == 0).Select(x => Convert.ToByte(str.Substring(x, 2), 16))
                .ToArray();
        }

        /// <summary>
        /// Maps six client kinds to audit sources by name; any client not listed stays Unknown and
        /// triggers MTCSDebug.Break.
        /// </summary>
        public static Audit.Sources ToAuditSource(this DbAuth.Clients client)
        {
            Audit.Sources retval = Audit.Sources.Unknown;
            switch (client)
            {
                case DbAuth.Clients.Browser: retval = Audit.Sources.Browser; break;
                case DbAuth.Clients.BasicApp: retval = Audit.Sources.BasicApp; break;
                case DbAuth.Clients.FacilitiesUI: retval = Audit.Sources.FacilitiesUI; break;
                case DbAuth.Clients.FacilitiesApp: retval = Audit.Sources.FacilitiesApp; break;
                case DbAuth.Clients.MT4: retval = Audit.Sources.MT4; break;
                case DbAuth.Clients.PiRelay: retval = Audit.Sources.PiRelay; break;
            }
            if (retval == Audit.Sources.Unknown)
            {
                MTCSDebug.Break(); // usually a new source not accounted for in enum
            }
            return retval;
        }

        /// <summary>
        /// This and the four methods after it only forward to ApiDefs lookups so callers can write
        /// fcn.IsClientAllowed(client) and the like.
        /// </summary>
        public static bool IsClientAllowed(this ApiDefs.Fcns fcn, DbAuth.Clients client)
        {
            // normally these are actually getters and it uses reflection to return a computed field in the class which
            // in xamarin/xam studio is notoriously difficult, but here's a fast workaround
            return ApiDefs.AllowedClients.IsAllowed(fcn, client);
        }

        public static bool IsAudited(this ApiDefs.Fcns fcn)
        {
            // normally these are actually getters and it uses reflection to return a computed field in the class which
            // in xamarin/xam studio is notoriously difficult, but here's a fast workaround
            return ApiDefs.Audited.IsAudited(fcn);
        }

        public static bool IsAudited(this ApiDefs.Keys key)
        {
            // normally these are actually getters and it uses reflection to return a computed field in the class which
            // in xamarin/xam studio is notoriously difficult, but here's a fast workaround
            return ApiDefs.Audited.IsAudited(key);
        }

        public static ApiDefs.Keys[] GetCommonKeys(this ApiDefs.Fcns fcn)
        {
            return ApiDefs.RequiredKeys.GetCommonKeys(fcn);
        }

        public static ApiDefs.Keys[] GetCommonPlusClientKeys(this ApiDefs.Fcns fcn, DbAuth.Clients client)
        {
            return ApiDefs.RequiredKeys.GetCommonPlusClientKeys(fcn, client);
        }

        /// <summary>
        /// Null gives 0; the overload below lets the caller choose the fallback.
        /// </summary>
        public static int SafeValue(this int? i)
        {
            return SafeValue(i, 0);
        }

        public static int SafeValue(this int? i, int dflt)
        {
            if (!i.HasValue)
            {
                return dflt;
            }
            else
            {
                return i.Value;
            }
        }

        /// <summary>
        /// Removes only the first item equal under the default comparer; an absent item leaves the
        /// list unchanged.
        /// </summary>
        public static void SafeDelete<T>(this List<T> list, T item) // delete a 'reference' only (pointer) for unit groups where checking if enum->int would conflict with other methods
        {
            if (list.Contains(item))
            {
                list.Remove(item); // null objects just don't get removed
            }
        }

        /// <summary>
        /// Values are joined as they are with no quoting, so a value containing a comma turns into
        /// extra fields.
        /// </summary>
        public static string ToCSV(this IEnumerable<string> vals)
        {
            return String.Join(",", vals);
        }


        /// <summary>
        /// Unlike the overload taking a default, this throws FormatException on bad input.
        /// RoundtripKind keeps a trailing Z as Utc, converts an explicit offset to Local, and
        /// leaves a string with neither as Unspecified.
        /// </summary>
        public static DateTime ToDateTime(this string str)
        {
            return DateTime.Parse(str, null, DateTimeStyles.RoundtripKind);
        }

        /// <summary>
        /// Only null or empty gives null; any other text that does not parse throws.
        /// </summary>
        public static DateTime? ToNullableDateTime(this string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                return str.ToDateTime();
            }
            return null;
        }

        public static int? ToNullableInt(this string str)
        {
            int val;
            if (int.TryParse(str, out val))
            {
                return val;
            }
            return null;
        }

        /// <summary>
        /// Seven fractional digits and the zzz offset; the escaped colons stay literal under any
        /// culture.
        /// </summary>
        public static string ToISOString(this DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-ddTHH\\:mm\\:ss.fffffffzzz");
        }

        /// <summary>
        /// The "o" format already appends Z for Utc and an offset for Local but nothing for
        /// Unspecified, so the added Z makes Unspecified values read as UTC; Local values keep
        /// their offset.
        /// </summary>
        public static string ToUtcISOString(this DateTime dateTime)
        {
            var s = dateTime.ToString("o");
            var Z = (dateTime.Kind == DateTimeKind.Unspecified) ? "Z" : "";
            return s + Z;
        }

        public static string ToISOString(this DateTime? dateTime)
        {
            if (dateTime.HasValue)
            {
                return dateTime.Value.ToISOString();
            }
            return "";
        }

        public static string ToUtcISOString(this DateTime? dateTime)
        {
            if (dateTime.HasValue)
            {
                return dateTime.Value.ToUtcISOString();
            }
            return "";
        }

        /// <summary>
        /// Parses XML Schema durations, e.g. "PT1H30M" gives 1.5 hours; null or empty gives zero,
        /// and malformed text throws FormatException.
        /// </summary>
        public static TimeSpan ToTimeSpan(this string isoString)
        {
            if (!string.IsNullOrEmpty(isoString))
                return XmlConvert.ToTimeSpan(isoString);
            return TimeSpan.Zero;
        }

        /// <summary>
        /// Inverse of ToTimeSpan: 90 minutes gives "PT1H30M".
        /// </summary>
        public static string ToISOString(this TimeSpan timeSpan)
        {
            return XmlConvert.ToString(timeSpan);
        }

        public static TimeSpan? ToNullableTimeSpan(this string isoString)
        {
            if (!string.IsNullOrEmpty(isoString))
                return XmlConvert.ToTimeSpan(isoString);
            return null;
        }

        public static string ToISOString(this TimeSpan? timeSpan)
        {
            if (timeSpan.HasValue)
            {
                return timeSpan.Value.ToISOString();
            }
            return "";
        }

        /// <summary>
        /// Adds implied flags in order: God implies Production, Production implies Admin, Admin
        /// implies LoggerAdmin. Each test sees the previous change, so God alone ends with all four
        /// set in one pass. Flags are only added, never cleared.
        /// </summary>
        public static UserFlags SetUserFlags(this UserFlags value)
        {
            if (value.HasFlag(UserFlags.God) && !value.HasFlag(UserFlags.Production))
                value |= UserFlags.Production;

            if (value.HasFlag(UserFlags.Production) && !value.HasFlag(UserFlags.Admin))
                value |= UserFlags.Admin;

            if (value.HasFlag(UserFlags.Admin))
                value |= UserFlags.LoggerAdmin;

            return value;
        }
    }
}
