using System;
using System.Collections.Generic;
using System.Linq;

namespace PRIRONOR.Cloud.Common.DB
{
    /// <summary>
    /// Names of the web API: the request keys, the functions, and per function the keys it needs,
    /// whether it is audited and which clients may call it.
    /// </summary>
    public static class ApiDefs
    {
        public const long DATETIME_TICKS_PER_MS = TimeSpan.TicksPerMillisecond;

        /// <summary>
        /// Request parameter names; a key's text is its name in the query string.
        /// </summary>
        public enum Keys
        {
            fcn,
            userauth,
            encxml,
            cmpxml,
        }

        /// <summary>
        /// Functions of the web API; the fcn key carries one of these names.
        /// </summary>
        public enum Fcns
        {
        }

        public static class RequiredKeys
        {
            // every request names its function
            private static readonly Keys[] _common = new Keys[] { Keys.fcn };
            private static readonly Dictionary<Fcns, Keys[]> _byFcn = new Dictionary<Fcns, Keys[]>();
            private static readonly Dictionary<DbAuth.Clients, Keys[]> _byClient = new Dictionary<DbAuth.Clients, Keys[]>();

            public static Keys[] GetCommonKeys(Fcns fcn)
            {
                Keys[] fcnKeys;
                if (!_byFcn.TryGetValue(fcn, out fcnKeys)) fcnKeys = new Keys[] { };
                return _common.Concat(fcnKeys).Distinct().ToArray();
            }

            public static Keys[] GetCommonPlusClientKeys(Fcns fcn, DbAuth.Clients client)
            {
                Keys[] clientKeys;
                if (!_byClient.TryGetValue(client, out clientKeys)) clientKeys = new Keys[] { };
                return GetCommonKeys(fcn).Concat(clientKeys).Distinct().ToArray();
            }
        }

        public static class Audited
        {
            private static readonly HashSet<Fcns> _fcns = new HashSet<Fcns>();
            private static readonly HashSet<Keys> _keys = new HashSet<Keys>();

            public static bool IsAudited(Fcns fcn) { return _fcns.Contains(fcn); }
            public static bool IsAudited(Keys key) { return _keys.Contains(key); }
        }

        public static class AllowedClients
        {
            // a function listed here may be called only by the clients named for it
            private static readonly Dictionary<Fcns, DbAuth.Clients[]> _byFcn = new Dictionary<Fcns, DbAuth.Clients[]>();

            public static bool IsAllowed(Fcns fcn, DbAuth.Clients client)
            {
                DbAuth.Clients[] clients;
                return !_byFcn.TryGetValue(fcn, out clients) || clients.Contains(client);
            }
        }
    }

    /// <summary>
    /// Request values by key, as HttpRequestArgs takes them.
    /// </summary>
    public class KeyValDictionary : Dictionary<ApiDefs.Keys, string>
    {
    }
}
