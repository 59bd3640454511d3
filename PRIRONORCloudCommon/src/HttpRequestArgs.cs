/*
 * Builds outgoing request parameters and reads incoming ones. HttpRequestArgs collects text values
 * under Keys names in a NameValueCollection. It converts numbers, ids, enum values and byte arrays
 * to text, renders the set as a query string, and checks it against the key list that a function
 * and client require. Its nested Base64 helper escapes text in 2000-character pieces and marks
 * encoded payloads with trailing '+' so Decode knows to unescape them. HttpRequestParamSource and
 * its GET and POST subclasses read an HttpRequest behind IParamSource, while EmptyParamSource has
 * no keys and returns "" or null.
 */
using PRIRONOR.Cloud.Common.DB;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Web;
using static PRIRONOR.Cloud.Common.DB.ApiDefs;
using System.Xml.Linq;

namespace PRIRONOR.Cloud.Common
{
    public class HttpRequestArgs
    {
        public NameValueCollection Collection { get; private set; } 

        public HttpRequestArgs()
        {
            Collection = new NameValueCollection();
        }

        public HttpRequestArgs(KeyValDictionary kvd) : this()
        {
            // Each entry goes through Add(Keys, string), so entries whose value is null are
            // skipped.
            foreach (Keys key in kvd.Keys) Add(key, kvd[key]);
        }

        public HttpRequestArgs(Keys key, string value) : this()
        {
            Add(key, value);
        }

        public void Add(string key, string value)
        {
            // A null value triggers MTCSDebug.Break and is then dropped, not stored; a non-null
            // value replaces any earlier value for the same key through the indexer, so a repeated
            // key keeps only the latest value.
            if (value == null) MTCSDebug.Break();
            if (value!=null) Collection[key] = value;
        }

        public void Add(Keys key, string value)
        {
            Add(key.ToString(), value);
        }

        public void Add(Keys key, byte[] value)
        {
            if (value == null) MTCSDebug.Break();
            if (value!=null)
            {
                // This is plain Convert output, without the escaping and '+' suffix that
                // Base64.Encode adds.
                string txt = Convert.ToBase64String(value);
                Add(key, txt);
            }
        }

        public void Add(Keys key, RecordId userid)
        {
            string txt = userid.Value.ToString();
            Add(key, txt);
        }

        public void Add(Keys key, Fcns fcn)
        {
            Add(key, fcn.ToString());
        }

        public void Add(Keys key, int n)
        {
            Add(key, n.ToString());
        }

        public void Add(Keys key, long l)
        {
            Add(key, l.ToString());
        }

        public void AddIfNotNull(Keys key, string str)
        {
            if(str!=null) Add(key, str);
        }

        public void AddIfNotNull(Keys key, byte[] data)
        {
            if (data != null) Add(key, data);
        }

        public void AddEncXml(string xml)
        {
            // The XML is UTF-8 encoded, then Base64.Encode escapes it and appends two '+'
            // characters (one from MakeSafeValue, one from Encode); Decode's TrimEnd removes both.
            string encxml = Base64.Encode(Encoding.UTF8.GetBytes(xml));
            Add(Keys.encxml, encxml);
        }

        public void AddEncXml(XElement xe)
        {
            string xml = xe.ToString();
            AddEncXml(xml);
        }

        public void AddCmpXml(string xml)
        {
            string cmpxml = xml.ToBase64CompressedString();
            Add(Keys.cmpxml, cmpxml);
        }

        public bool HasKey(Keys key)
        {
            // AllKeys.Contains compares ordinally and case-sensitively, unlike the collection's
            // own indexer, which ignores case by default.
            return Collection.AllKeys.Contains(key.ToString());
        }

        public string SafeValue(Keys key) // key + if hit returns the collection value else return empty
        {
            if(HasKey(key)) return Collection[key.ToString()];
            return "";
        }

        /// <summary>
        /// Values are percent-escaped here but not base64-encoded, and keys are written as they
        /// are; entries a=1 and b=x y give "a=1&amp;b=x%20y".
        /// </summary>
        public string ToQueryString()
        {
            List<string> pieces = new List<string>();
            foreach(String key in Collection.AllKeys)
            {
                string value = Collection[key];
                pieces.Add($"{key}={Base64.EscapeDataString(value)}");
            }
            return string.Join("&", pieces);
        }

        public bool HasAllRequiredKeys(Fcns fcn, DbAuth.Clients client, out Keys missingKey)
        {
            // missingKey keeps this cast value only when the method returns true.
            missingKey = (Keys)666;
            var keys = fcn.GetCommonPlusClientKeys(client);
            // Keys are checked in the order GetCommonPlusClientKeys returns them, and the first
            // one that is absent or has an empty value is reported.
            foreach (Keys key in keys)
            {
                if(!HasKey(key))
                {
                    missingKey = key;
                    return false;
                }
                if (SafeValue(key).IsNullOrEmpty())
                {
                    missingKey = key;
                    return false;
                }
            }

            return true;
        }

        #region b64 string wrapper
        public class Base64
        {
            public static string Encode(byte[] bytes)
            {
                // Example: bytes 01 02 03 give Base64 "AQID", which needs no escaping, so the
                // result is "AQID++".
                return MakeSafeValue(Convert.ToBase64String(bytes)) + "+";
            }

            public static string MakeSafeValue(string b64str)
            {
                return EscapeDataString(b64str) + "+";
            }

            public static string HtmlEncode(string b64str)
            {
                StringBuilder sb = new StringBuilder();
                int chunkSz = 2000;
                // Example: a 4500-character string gives numIters 2, so pieces are [0,2000),
                // [2000,4000) and then Substring(4000) for the last 500; when the length is an
                // exact multiple of 2000 the last piece is empty.
                int numIters = b64str.Length / chunkSz;
                for (int i = 0; i <= numIters; ++i)
                {
                    if (i < numIters)
                    {
                        sb.Append(HttpUtility.HtmlEncode(b64str.Substring(chunkSz * i, chunkSz)));
                    }
                    else
                    {
                        sb.Append(HttpUtility.HtmlEncode(b64str.Substring(chunkSz * i)));
                    }
                }
                return sb.ToString();
            }

            public static string EscapeDataString(string b64str)
            {
                StringBuilder sb = new StringBuilder();
                int chunkSz = 2000;
                // This uses the same 2000-character split as HtmlEncode; each piece is escaped
                // separately and the results are concatenated.
                int numIters = b64str.Length / chunkSz;
                for (int i = 0; i <= numIters; ++i)
                {
                    if (i < numIters)
                    {
                        sb.Append(Uri.EscapeDataString(b64str.Substring(chunkSz * i, chunkSz)));
                    }
                    else
                    {
                        sb.Append(Uri.EscapeDataString(b64str.Substring(chunkSz * i)));
                    }
                }
                return sb.ToString();
            }

            public static byte[] Decode(string b64str)
            {
                // Uri.EscapeDataString turns any '+' inside Base64 into %2B, so every trailing
                // literal '+' is a marker and can be trimmed before unescaping. A value ending in
                // spaces is only trimmed, not unescaped.
                if (b64str.EndsWith("+"))
                {
                    b64str = b64str.TrimEnd('+');
                    b64str = Uri.UnescapeDataString(b64str);
                }
                else if (b64str.EndsWith(" "))
                {
                    b64str = b64str.TrimEnd(' ');
                }
                // Text without either suffix is decoded as it is, and invalid Base64 throws
                // FormatException.
                return Convert.FromBase64String(b64str);
            }
        }
        #endregion
    }

    /// <summary>
    /// Subclasses supply only _value and _keys; the shared methods add defaults, exception
    /// swallowing and Base64 decoding on top of them.
    /// </summary>
    public abstract class HttpRequestParamSource : IParamSource
    {
        protected HttpRequest _httprq;

        protected HttpRequestParamSource(HttpRequest httprq)
        {
            _httprq = httprq;
        }

        public string[] AllKeys { get { return _keys(); } }

        public string Value(string key)
        {
            return _value(key);
        }

        public string SafeValue(string key)
        {
            return SafeValue(key, "");
        }

        public string SafeValue(Enum key)
        {
            return SafeValue(key.ToString());
        }

        public string SafeValue(string key, string dflt)
        {
            // Value returns null for an absent key, which falls back to dflt as a throwing lookup does.
            string value = dflt;
            try
            {
                value = Value(key) ?? dflt;
            }
            catch { }
            return value;
        }

        public byte[] GetByteArrayValue(string key)
        {
            byte[] data = null;
            // Returns null when the value is missing, empty or not valid Base64; the text goes
            // straight to Convert.FromBase64String, without Base64.Decode's suffix handling.
            string b64str = SafeValue(key);
            if (!b64str.IsNullOrEmpty())
            {
                try
                {
                    data = Convert.FromBase64String(b64str);
                }
                catch { }
            }
            return data;
        }

        public byte[] GetByteArrayValue(Enum key)
        {
            return GetByteArrayValue(key.ToString());
        }

        protected abstract string _value(string key);
        protected abstract string[] _keys();
    }

    public class HttpGetParamSource : HttpRequestParamSource
    {
        public HttpGetParamSource(HttpRequest httprq) : base(httprq) {}

        protected override string _value(string key)
        {
            return _httprq.QueryString[key];
        }

        protected override string[] _keys()
        {
            return _httprq.QueryString.AllKeys;
        }
    }

    public class HttpPostParamSource : HttpRequestParamSource
    {
        public HttpPostParamSource(HttpRequest httprq) : base(httprq) { }

        protected override string _value(string key)
        {
            return _httprq.Form[key];
        }

        protected override string[] _keys()
        {
            // Form.AllKeys can hold null for unnamed fields, which are dropped here; the
            // query-string source returns its keys unfiltered.
            return _httprq.Form.AllKeys.Where(k => k!=null).ToArray();
        }
    }

    /// <summary>
    /// Value is virtual so a subclass can supply values, while GetByteArrayValue returns null
    /// whatever Value gives.
    /// </summary>
    public class EmptyParamSource : IParamSource
    {
        public EmptyParamSource() { }

        public string[] AllKeys { get { return new string[] { }; } }

        public virtual string Value(string key)
        {
            return "";
        }

        public string SafeValue(string key)
        {
            return SafeValue(key, "");
        }

        public string SafeValue(Enum key)
        {
            return SafeValue(key.ToString());
        }

        /// <summary>
        /// As in the request-based source, a null value falls back to dflt; with the base Value
        /// that is always "".
        /// </summary>
        public string SafeValue(string key, string dflt)
        {
            string value = dflt;
            try
            {
                value = Value(key);
                if (value == null) value = dflt;
            }
            catch { }
            return value;
        }

        public byte[] GetByteArrayValue(string key)
        {
            return null;
        }

        public byte[] GetByteArrayValue(Enum key)
        {
            return GetByteArrayValue(key.ToString());
        }
    }
}
